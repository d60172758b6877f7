/*
 * Records a block: when play is on, it plays the block sound and raises the touched-ball events
 * with a Block touch carrying the ball's velocity unchanged.
 */
using UnityEngine;

public class PlayerActionBlock : EventsBase, I_Player {

	public PlayerScript Pr_Player { get; internal set; }

	#region Init

	public void Init(PlayerScript vrpPlayer) {
		this.Pr_Player = vrpPlayer;
	}

	#endregion

	#region Methods

	public void BallIsBlockedEvent(BallScript vrpBall) {
		if (!this.Pr_Player.Pr_TeamScript.Pr_GameRules.IsGameReadyForPlay()) {
			return;
		}

		PlayerTouchedBallInfo vrlBallInfo		= new PlayerTouchedBallInfo();
		vrlBallInfo.Pr_BallVelocity				= vrpBall.Pr_Rigidbody.velocity;
		vrlBallInfo.Pr_TouchType				= En_PlayerTouchType.Block;
		vrlBallInfo.Pr_PlayerTouched			= this.Pr_Player;

		this.Pr_Player.Pr_Sound.PlayBlock();
		
		// The Previous event goes out before the main one, and both use the player as sender.
		this.InvokeEvent(En_EventsNames.PlayerTouchedBallPrevious, vrlBallInfo, this.Pr_Player);
		this.InvokeEvent(En_EventsNames.PlayerTouchedBall, vrlBallInfo, this.Pr_Player);
	}

	#endregion
}
