using UnityEngine;

/// <summary>
/// Player action strike info.
/// </summary>
public class PlayerActionStrikeInfo 
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PlayerActionStrikeInfo"/> class.
	/// </summary>
	/// <param name="vrpSender">Vrp sender.</param>
	public PlayerActionStrikeInfo(PlayerActionStrikeNew vrpSender)
	{
		// A normal jump strike: not tricky, and the swipe and imitate flags are copied from the
		// strike action.
		initBase (vrpSender);
		Pr_BallTimeToEndPos 			= vrpSender.Pr_BallTimeToEndPos;
		Pr_Swipe 						= vrpSender.Pr_Swipe;
		Pr_Imitate 						= vrpSender.Pr_Imitate;
		Pr_IsTrickiStrike 				= false;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="PlayerActionStrikeInfo"/> class.
	/// </summary>
	/// <param name="vrpSender">Vrp sender.</param>
	/// <param name="vrpIsPlayerFromSecondLine">If set to <c>true</c> vrp is player from second line.</param>
	public PlayerActionStrikeInfo(PlayerActionStrikeUp vrpSender, bool vrpIsPlayerFromSecondLine)
	{
		// A strike-up is always tricky, with swipe and imitate turned off.
		initBase (vrpSender);
		Pr_Swipe 						= false;
		Pr_Imitate 						= false;
		Pr_BallTimeToEndPos 			= vrpSender.Pr_BallTimeToEndPos;
		Pr_IsTrickiStrike 				= true;

		// Players from the second line never cause a block jump. For other players the flag keeps
		// its default of false.
		if(vrpIsPlayerFromSecondLine == true)
			Pr_DontJumpToBlock 			= true;
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="PlayerActionStrikeInfo"/> class.
	/// </summary>
	/// <param name="vrpTeamId">Vrp team identifier.</param>
	/// <param name="vrpBallTimeToPos">Vrp ball time to position.</param>
	public PlayerActionStrikeInfo(long vrpTeamId, float vrpBallTimeToPos)
	{
		// Built from a team id alone, with no player, so it is always tricky and never triggers a
		// block jump.
		Pr_TeamId 						= vrpTeamId;
		Pr_Swipe 						= false;
		Pr_Imitate 						= false;
		Pr_BallTimeToEndPos 			= vrpBallTimeToPos;
		Pr_IsTrickiStrike 				= true;
		Pr_DontJumpToBlock 				= true;
	}
	/// <summary>
	/// Gets or sets the team identifier.
	/// </summary>
	/// <value>The team identifier.</value>
	public long Pr_TeamId 				{ get; internal set;}
	/// <summary>
	/// The time to end pos.
	/// </summary>
	public float Pr_BallTimeToEndPos 	{ get; internal set;}
	/// <summary>
	/// The swipe.
	/// </summary>
	public bool Pr_Swipe 				{ get; internal set;}
	/// <summary>
	/// The imitate.
	/// </summary>
	public bool Pr_Imitate 				{ get; internal set;}
	/// <summary>
	/// The is tricki strike.
	/// </summary>
	public bool Pr_IsTrickiStrike 		{ get; internal set;}
	/// <summary>
	/// The pr don't jump to block.
	/// </summary>
	public bool Pr_DontJumpToBlock 		{ get; internal set;}
	/// <summary>
	/// Initializes the base.
	/// </summary>
	/// <param name="vrpSender">Vrp sender.</param>
	private void initBase(PlayerActionBase vrpSender)
	{
		Pr_TeamId 						= vrpSender.Pr_Player.Pr_TeamId;
	}
}
