using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Player script.
/// </summary>
[RequireComponent(typeof(PlayerMovement))]
[RequireComponent(typeof(PlayerAnimation))]
[RequireComponent(typeof(PlayerColliderActions))]
[RequireComponent(typeof(PlayerActionServe))]
[RequireComponent(typeof(PlayerActionPassDown))]
[RequireComponent(typeof(PlayerActionPass))]
[RequireComponent(typeof(PlayerActionStrikeNew))]
[RequireComponent(typeof(PlayerActionStrikeUp))]
[RequireComponent(typeof(PlayerActionBlock))]
[RequireComponent(typeof(PlayerStatistics))]
[RequireComponent(typeof(PlayerArrowDrawer))]
[RequireComponent(typeof(PlayerCostume))]
[RequireComponent(typeof(PlayerStrength))]
[RequireComponent(typeof(PlayerMotivationAnim))]
public class PlayerScript : PlayerGlobalZone {

    public static float RANGE_IN_BLOCK_WIDTH = 1f;

    public PlayerCollidersArea CollidersArea;

    public PlayerTextUI TextUi;

    /// <summary>
    /// Info Id of player, 
    /// </summary>
    public GameSavePlayersInfo Pr_PlayerInfo { get; set; }

	/// <summary>
	/// Time needed between two actions.
	/// </summary>
	public float TimeNeededBeforeNextAction = 0.5f;
	
    /// <summary>
    /// Gets the pr time last action.
    /// </summary>
    /// <value>The pr time last action.</value>
	public float Pr_TimeLastAction { get; internal set; }

    public PlayerTouchBlockHelper BlockHeleper;

    /// <summary>
    /// Gets or sets the team id.
    /// </summary>
    public int Pr_TeamId { get; set; }

    /// <summary>
    /// The GameObject with glow is showed when player can serve. Its active/disactive.
    /// </summary>
    public GameObject GlowArea;
    
    /// <summary>
    /// The GameObject with glow (zielona strefa). It is active, when player can make an action with second ball (when player he can serve, and he has second ball).
    /// </summary>
    public GameObject GlowAreaStrikeSecond;

	/// <summary>
	/// The collider for collision event of mainly player
	/// </summary>
	public PlayerColliderActions Pr_ColliderActions { get; internal set; }

	/// <summary>
	/// The player costume of current player
	/// </summary>
	public PlayerCostume Pr_Costume { get; internal set; }

    /// <summary>
    /// Gets the player movement of current player.
    /// </summary>
    /// <value>The pr movement.</value>
	public PlayerMovement Pr_Movement { get; internal set; }

	/// <summary>
	/// Reference to player animation.
	/// </summary>
	/// <value>The pr animation.</value>
	public PlayerAnimation Pr_Animation { get; internal set; }

    /// <summary>
    /// Gets the player skeleton of current player.
    /// </summary>
    /// <value>The pr skeleton.</value>
	public PlayerSkeleton Pr_Skeleton { get; internal set; }

    /// <summary>
    /// Gets the player arrow drawer.
    /// </summary>
    /// <value>The pr arrow drawer.</value>
    public PlayerArrowDrawer Pr_ArrowDrawer { get; internal set; }

	/// <summary>
	/// Gets the player action block. Block action for player.
	/// </summary>
	/// <value>The pr action block.</value>
	public PlayerActionBlock Pr_ActionBlock { get; internal set; }

    /// <summary>
    /// Gets the player action pass down. Player action pass in case when ball pass in forearm is under the waist.
    /// </summary>
    /// <value>The pr action pass down.</value>
    public PlayerActionPassDown Pr_ActionPassDown { get; internal set; }

    /// <summary>
    /// Gets the player action pass. Player action pass in case when ball pass in forearm is over the waist.
    /// </summary>
    /// <value>The pr action pass.</value>
    public PlayerActionPass Pr_ActionPass { get; internal set; }

	/// <summary>
	/// Gets the player strength info about strength in each category.
	/// </summary>
	/// <value>The pr strength.</value>
	public PlayerStrength Pr_Strength { get; internal set; }

	/// <summary>
	/// Gets the player motivation anim.
	/// </summary>
	/// <value>The pr motivation anim.</value>
	public PlayerMotivationAnim Pr_MotivationAnim { get; internal set; }

    /// <summary>
    /// Information about the team which contain this player.
    /// </summary>
    /// <value>The pr team info.</value>
	public TeamScript Pr_TeamScript { get; set; }

    /// <summary>
    /// Gets the player actions no see the ball.
    /// </summary>
    /// <value>Strike with third line hit - without seeing the ball</value>
	public PlayerActionStrikeNew Pr_ActionStrikeNew { get; internal set; }

    /// <summary>
    /// Gets the player actions with third line hit, during which player sees the ball
    /// </summary>
    /// <value>Strike ball from third line hit, during which player sees the ball</value>
   public PlayerActionStrikeUp Pr_ActionStrikeUp { get; internal set; }

    /// <summary>
    /// Gets the player action serve. 
    /// </summary>
    /// <value>The pr serve.</value>
	public PlayerActionServe Pr_Serve { get; internal set; }

    /// <summary>
    /// Gets the player statistics.
    /// </summary>
    /// <value>The pr stats.</value>
	public PlayerStatistics Pr_Stats { get; internal set; }

    /// <summary>
    /// Gets the pr sound if is active.
    /// </summary>
    /// <value>The pr sound.</value>
    public MatchSoundManager Pr_Sound { get; internal set; }

    public En_BlockType Pr_BlockType { get; set; }

    /// <summary>
    /// Inits the components on scene.
    /// </summary>
	private void InitComponents()
	{
		Pr_Costume = GetComponent<PlayerCostume>();
		Pr_Movement = GetComponent<PlayerMovement>();
		Pr_Animation = GetComponent<PlayerAnimation>();
		Pr_Skeleton = GetComponent<PlayerSkeleton>();
		Pr_ColliderActions = GetComponent<PlayerColliderActions>();

		Pr_Serve = GetComponent<PlayerActionServe>();
		Pr_Stats = GetComponent<PlayerStatistics>();
		Pr_ActionPassDown = GetComponent<PlayerActionPassDown>();
        Pr_ActionPass = GetComponent<PlayerActionPass>();
        Pr_ActionBlock = GetComponent<PlayerActionBlock>();
        Pr_ArrowDrawer = GetComponent<PlayerArrowDrawer>();
        Pr_ActionStrikeNew = GetComponent<PlayerActionStrikeNew>();
        Pr_Strength = GetComponent<PlayerStrength>();
        Pr_MotivationAnim = GetComponent<PlayerMotivationAnim>();
        Pr_ActionStrikeUp = GetComponent<PlayerActionStrikeUp>();

		// The block helper is optional; every other component is required by the class attributes.
		if (BlockHeleper != null)
		{
			BlockHeleper.Init(this);
		} 
		Pr_Serve.Init(this);
		Pr_Stats.Init(this);
		Pr_ActionPassDown.Init(this);
        Pr_ActionPass.Init(this);
        Pr_ActionBlock.Init(this);
        Pr_Movement.Init(this);
        Pr_ArrowDrawer.Init(this);
        Pr_ActionStrikeNew.Init(this);
        Pr_Costume.Init(this);
        Pr_Strength.Init(this);
        Pr_ActionStrikeUp.Init(this);

        Pr_Sound = FindObjectOfType<MatchSoundManager>();
	}

    /// <summary>
    /// Init played called by mono behaviour.
    /// </summary>
	private void Start()
	{
		// Collider actions are initialised in Start rather than in InitComponents, so they run
		// after InitFromTeam has set up the rest.
		Pr_ColliderActions.Init(this);
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if (Pr_PlayerInfo != null)
        {
            Pr_PlayerInfo.Pr_CurrentPosition = transform.position;
        }

        //check if setter can strike from second ball
        if (Pr_PlayerInfo != null && Pr_PlayerInfo.Pr_Info.Pr_NominalPosition == En_PlayerPositionName.SETTER)
        {
            TeamGamePlayPass lvcPass = Pr_TeamScript.GamePlayController.Pass;
            if (lvcPass != null && lvcPass.Pr_PlayerIdForAction == Pr_PlayerInfo.Pr_PlayerId
                && lvcPass.CanStrikeFromSecondBall(Pr_TeamScript.GamePlayController))
            {
                GlowAreaStrikeSecond.SetActive(true);
            }
            else
            {
                GlowAreaStrikeSecond.SetActive(false);
            }
        }

    }
	

	/// <summary>
	/// Inits the player components from team.
	/// </summary>
	/// <param name="vrpTeam">Vrp team.</param>
	/// <param name="vrpPlayerInfo">Vrp player info.</param>
	public void InitFromTeam(TeamScript vrpTeam, GameSavePlayersInfo vrpPlayerInfo)
    {
    	//Set team
		Pr_TeamScript = vrpTeam;
		Pr_TeamId = vrpTeam.TeamID;

		//Set playerInfo
        Pr_PlayerInfo = vrpPlayerInfo;
        // The player info is set before InitComponents, because the components read it through
        // this player.
        TextUi.SetText(Pr_PlayerInfo.Pr_Info.Pr_Name);

		//Init all components
		InitComponents();
    }



    /// <summary>
    /// Gets the player max height range.
    /// </summary>
    /// <returns>The player max height range in meters</returns>
    public float GetPlayerMaxHeightRange()
    {
        return 2.2f;
	}

    /// <summary>
    /// Update the time of last action.
    /// </summary>
    public void UpdateTimeLastAction()
    {
        Pr_TimeLastAction = Time.time;
    }

    /// <summary>
	/// Can the player use next action if not = cooldown. 
    /// </summary>
    /// <returns><c>true</c> if this instance can player use next action; otherwise, <c>false</c>.</returns>
    public bool CanPlayerUseNextAction()
    {
        // The wait must be strictly longer than TimeNeededBeforeNextAction; with 0.5, an action at
        // 10.0 allows the next one only after 10.5.
        return (Time.time - Pr_TimeLastAction > TimeNeededBeforeNextAction);
    }

    /// <summary>
	/// Gets the left time to next action if 0 or less player can use action else time in seconds to next action
    /// </summary>
    /// <returns>The left time to next action.</returns>
    public float GetLeftTimeToUseNextAction()
    {
        // The time left is clamped at 0: 0.5 - (10.3 - 10.0) gives 0.2, and any time after 10.5
        // gives 0.
        float lvcLeftTime = (TimeNeededBeforeNextAction - (Time.time - Pr_TimeLastAction));
        lvcLeftTime = Mathf.Max(0f, lvcLeftTime);
        return lvcLeftTime;
    }

    /// <summary>
    /// When global zone set, we should use it for other scripts.
    /// </summary>
    protected override void OnGlobalZoneChanged()
    {
        // The zone is passed on to the colliders area and the movement script, each keeping its
        // own reference, so zone checks there use the same box.
        CollidersArea.SetGlobalZone(Pr_GlobalZone);
        Pr_Movement.SetGlobalZone(Pr_GlobalZone);
    }

    /// <summary>
    /// Convert to string.
    /// </summary>
    /// <returns>String for debug.</returns>
    public override string ToString()
    {
        return " Player " + TextUi.TextComponent.text + " @POS " + transform.position;
    }

	/// <summary>
	/// Debug list of players
	/// </summary>
	/// <returns>The players.</returns>
	/// <param name="vrpList">Vrp list.</param>
	public static string DebugPlayers(List < PlayerScript > vrpList)
	{
		string lvcDebug = string.Empty;
		if (vrpList != null)
		{
			foreach (PlayerScript lvcP in vrpList)
			{
				lvcDebug += " " + lvcP.ToString();
			}
		}
		else
		{
			lvcDebug += "NULL LIST";
		}

		return lvcDebug;
	}
}
