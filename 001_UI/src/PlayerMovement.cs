using UnityEngine;
using System.Collections;

/// <summary>
/// The script make the player move.
/// </summary>
public class PlayerMovement : PlayerGlobalZone, I_Player {
    /// <summary>
    /// Helper for lerping movement.
    /// </summary>
    private LerpScript vrcPositionLerp;

    /// <summary>
    /// Gives info about start point on lerping.
    /// </summary>
    private Vector3 vrcStartPos;

    /// <summary>
    /// /Gives info about point where player should estimate on lerping.
    /// </summary>
    private Vector3 vrcEndPos;

    /// <summary>
    /// Gets the info about end position while lerping.
    /// If movement is not enabled, then value is null
    /// </summary>
    public Vector3? Pr_EndPos
    {
        get
        {
            // The end position is reported only while a lerp is running; once it stops this
            // returns null even though vrcEndPos keeps its old value.
            if (vrcPositionLerp.Pr_Lerping)
            {
                return vrcEndPos;
            }

            return null;
        }
    }

    /// <summary>
    /// Keeps the single global zone and checks it during movement.
    /// </summary>
    private BoxCollider vrcGlobalZone;

    /// <summary>
    /// What player should do, when he has no motivation? GTFO?
    /// </summary>
    private bool vrcCantMove = false;


    public PlayerMovementLastCommand Pr_LastCommand { get; internal set; }
    public bool Pr_CantMove
    {
        get
        {
            return vrcCantMove;
        }
        set
        {
            // Only a real change acts: blocking movement stops the player, and unblocking replays
            // the command stored while blocked.
            if (value != vrcCantMove)
            {
                vrcCantMove = value;
                if (vrcCantMove)
                {
                    StopMovement();
                }
                else
                {
                    PlayerMovementLastCommand.InvokeLastCommand(this);
                }
            }
        }
    }

    /// <summary>
    /// Events invoked when player get in position
    /// First playerScript
    /// Second point on wich player is 
    /// Third if position is reached or interrupted
    /// </summary>
    public delegate void OnPlayerIsOnPosition(PlayerScript vrpPlayer, Vector3 vrpPosition, bool vrpCanceled);
    public event OnPlayerIsOnPosition Ev_OnPlayerGotToPosition;

    /// <summary>
    /// Gives info player is staring to move
    /// </summary>
    public delegate void OnPlayerMovementStarted();
    public event OnPlayerMovementStarted Ev_OnPlayerMovementStarted;

    /// <summary>
    /// Gives info player finished movement
    /// </summary>
    public delegate void OnPlayerMovementFinished();
    public event OnPlayerMovementFinished Ev_OnPlayerMovementFinished;

    /// <summary>
    /// Gives command when command was send, between block and total block
    /// </summary>
    private float vrcTimeLastMovementCommand = 0;

    /// <summary>
    /// Gets the player.
    /// </summary>
    public PlayerScript Pr_Player { get; internal set; }
	
	/// <summary>
	/// Init the specified vrpPlayer.
	/// </summary>
	/// <param name="vrpPlayer">Vrp player.</param>
	public void Init(PlayerScript vrpPlayer)
	{
		Pr_Player = vrpPlayer;
	}

    void Awake()
    {
        vrcPositionLerp = new LerpScript();
        vrcPositionLerp.Ev_ValueChanged += OnPositionLerp;

        vrcPositionLerp.Ev_StateChanged += OnStateLerp;
    }

    private void OnStateLerp(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        // The lerp callbacks stop the player whenever movement is blocked, so a lerp cannot move a
        // player who cannot move.
        if (Pr_CantMove)
        {
            StopMovement();
            return;
        }

        if (!vrpStarted)
        {
            InvokeEventMovementFinished();
        }
        else
        {
            InvokeEventMovementStarted();
        }

        // Arrival is reported only when a forward lerp finishes; the start of a lerp only raises
        // the movement-started event.
        if (!vrpStarted)
        {
            if (vrpForward)
            {
                InvokeEventOnPosition(false);
            }
        }
    }

    private void OnPositionLerp(LerpScript vrpScript, bool vrpForward, float vrpTime)
    {
        if (Pr_CantMove)
        {
			StopMovement();
            return;
        }

        // NaN progress or NaN positions are skipped, so a bad frame leaves the player where it is
        // instead of writing NaN into the transform.
        if (float.IsNaN(vrpTime))
        {
            return;
        }

        Vector3 lvcNewPosition = Vector3.Lerp(vrcStartPos, vrcEndPos, vrpTime);

        //check time 
        if (float.IsNaN(lvcNewPosition.x) || float.IsNaN(lvcNewPosition.y) || float.IsNaN(lvcNewPosition.z))
        {
            return;
        }
        transform.position = lvcNewPosition;
    }


    /// <summary>
    /// Moves the player to position delayed.
    /// </summary>
    /// <param name="vrpNewPosition">Vrp new position.</param>
    /// <param name="vrpDelay">Vrp delay.</param>
    public void MovePlayerToPositionDelayed(Vector3 vrpNewPosition, float vrpDelay, En_PlayerMovementType vrpMovementType, bool vrpCheckGameEnd = false )
    {
        // Targets outside the zone are dropped before waiting, with no event raised.
        if (!IsPositionInGlobalZone(vrpNewPosition))
        {
            return;
        }
        StartCoroutine(CaroutineMoveDelayed(vrpNewPosition, vrpDelay,vrpCheckGameEnd, vrpMovementType));
    }

    private IEnumerator CaroutineMoveDelayed(Vector3 vrpNewPosition, float vrpDelay,bool vrpCheckGameEnd, En_PlayerMovementType vrpType)
    {
        // The time is recorded before the wait; any MovePlayerToPosition call during the wait sets
        // a later command time and cancels this delayed move.
        float lvcTime = Time.time;

        // Real time is used, so the delay does not change with Time.timeScale.
        yield return new WaitForSecondsRealtime(vrpDelay);

        //If commmand was not interrupted move 

        if (lvcTime > vrcTimeLastMovementCommand)
        {
            // With vrpCheckGameEnd set, the move happens only if the game is still ready for play
            // when the delay ends.
            if ((vrpCheckGameEnd && 
                 Pr_Player.Pr_TeamScript.Pr_GameRules.IsGameReadyForPlay()) || !vrpCheckGameEnd
                 )
            {
                MovePlayerToPosition(vrpNewPosition, vrpType);
            }
        }
    }
    /// <summary>
    /// Moves the player to position.
    /// </summary>
    /// <param name="vrpNewPosition">Vrp new position.</param>
    public bool MovePlayerToPosition(Vector3 vrpNewPosition, En_PlayerMovementType vrpMovementType, bool vrpForceResetAnimation = false, bool vrpLookAtNet = false)
    {
        //set same height 
        vrpNewPosition.y = transform.position.y;
        
        // During a player change, targets outside the zone are allowed so the players can leave
        // the court.
        if (!IsPositionInGlobalZone(vrpNewPosition)
            && Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_GameState != En_GameState.PlayerChange //Zostanie zneki na siatce
            )
        {
            return false;
        }

        //Z - player won't switch between sides 
        if (Pr_Player.Pr_TeamScript.IsTeamUp)
        {
            //down 
          if (vrpNewPosition.z < 0.35f)
          {
                vrpNewPosition.z = 0.35f;
          }
        }
        else
        {
            if (vrpNewPosition.z > -0.35f)
            {
                vrpNewPosition.z = -0.35f;
            }
        }

        // The command time is set before the blocked check, so even a blocked command cancels
        // delayed moves that are still waiting.
        vrcTimeLastMovementCommand = Time.time;
        if (Pr_CantMove)
        {
            // While blocked, only the latest command is kept and replayed once movement is allowed
            // again; the call returns false.
            Pr_LastCommand = new PlayerMovementLastCommand(vrpNewPosition, vrpForceResetAnimation, vrpMovementType);
            return false;
        }

		Pr_LastCommand = null;
        // Any running lerp is stopped before the start point is taken, so a new command continues
        // from the current position.
        vrcPositionLerp.Pr_Lerping = false;
        vrcPositionLerp.Pr_LerpForwardAndBackward = false;
        vrcPositionLerp.Pr_UseUnscaledTime = false;
        vrcStartPos = transform.position;
        vrcEndPos = vrpNewPosition;

        //calculate time to lerp 
        float lvcSpeed = GetPlayerMovementSpeedDependOfType(vrpMovementType);
        float lvcTime = CalculateTimePlayerNeedToGetToPosition(vrcStartPos, vrcEndPos, lvcSpeed);

		//if time is 0 or very close to 0 
		if (Mathf.Approximately(lvcTime, 0) || lvcTime < 0)
        {
            InvokeEventOnPosition(false);
            return true;
        }

        vrcPositionLerp.StartLerp(lvcTime);
        if (!vrpLookAtNet)
        {
            Pr_Player.Pr_Animation.LookAtPoint(vrcEndPos);
        }
        else
        {
            Pr_Player.Pr_Animation.LookAtNet();
        }
        Pr_Player.Pr_Animation.StartRunAnimation(0f, vrpForceResetAnimation);

        return true;
    }

    /// <summary>
    /// Does nothing unless a lerp is running; it snaps to the target and raises arrival (not
    /// cancelled) and finished.
    /// </summary>
    public void TeleportToFinalPositionAndInvokeEvent()
    {
        if (vrcPositionLerp.Pr_Lerping)
        {
            transform.position = vrcEndPos;
            vrcPositionLerp.Pr_Lerping = false;
            Pr_LastCommand = null;
            Pr_Player.Pr_Animation.StartIdleAnimation(0f, true);
            InvokeEventOnPosition(false);
            InvokeEventMovementFinished();
        }
    }

	/// <summary>
	/// Stops the movement. player will stop in place
	/// </summary>
    public void StopMovement()
    {
        // The player stays where it is, arrival is raised with cancelled set to true, and any
        // stored command is dropped.
        vrcPositionLerp.Pr_Lerping = false;
        Pr_LastCommand = null;
        InvokeEventOnPosition(true);
        InvokeEventMovementFinished();
    }

    /// <summary>
    /// Questions if player is on movement
    /// </summary>
    /// <returns></returns>
    public bool IsMovement()
    {
        return vrcPositionLerp.Pr_Lerping;
    }

	/// <summary>
	/// Called when fixed update
	/// </summary>
    void FixedUpdate()
    {
        // The lerp advances in FixedUpdate, so movement follows the physics step.
        if (vrcPositionLerp != null)
        {
            vrcPositionLerp.OnUpdateFunctionCalled();
        }
    }

    /// <summary>
    /// Calculates the time needed to get to position
    /// </summary>
    /// <returns>The time player need to get to position .</returns>
    /// <param name="vrpStartPos">Vrp start position.</param>
    /// <param name="vrpEndPos">Vrp end position.</param>
    /// <param name="vrpPlayerSpeedPerPixel">How much pixel is player speed per second.</param>
    public float CalculateTimePlayerNeedToGetToPosition(Vector3 vrpStartPos, Vector3 vrpEndPos, float vrpPlayerSpeedPerPixel)
    {
        // Time is distance divided by speed: 3 units at a speed of 6 gives 0.5 seconds. A speed of
        // 0 gives infinity, or NaN if the distance is also 0.
        float lvcDistance = Vector3.Distance(vrpStartPos, vrpEndPos);
        float lvcTime = lvcDistance / vrpPlayerSpeedPerPixel;

        return lvcTime;
    }

    /// <summary>
    /// Gets the player movement speed depend of type.
    /// </summary>
    /// <returns>The player movement speed depend of type.</returns>
    /// <param name="vrpType">Vrp type.</param>
    public float GetPlayerMovementSpeedDependOfType(En_PlayerMovementType vrpType)
    {
        int lvcStrength = Pr_Player.Pr_TeamScript.Pr_TeamStrengthValues.Pr_StrengthInfo.Pr_Defence;
        float lvcStrengthModificator = Pr_Player.Pr_TeamScript.Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty().STAR_DEFENSE_RUN_MODIFICATOR;

        // The first defence point adds nothing: with defence 4 and a modifier of 0.5, normal speed
        // is the base speed plus 1.5.
        lvcStrength = Mathf.Max(0, lvcStrength - 1);

        float lvcSpeed = 0;
        // Only normal moves, and any type not listed, depend on defence strength; block and
        // player-change speeds are fixed values.
        switch (vrpType)
        {
            case En_PlayerMovementType.NORMAL:
                lvcSpeed = Pr_Player.Pr_TeamScript.Pr_TeamStrengthValues.PLAYER_SPEED_NORMAL + (lvcStrength * lvcStrengthModificator);
                break;
            case En_PlayerMovementType.BLOCK:
                lvcSpeed = Pr_Player.Pr_TeamScript.Pr_TeamStrengthValues.PLAYER_SPEED_BLOCK;
                break;
            case En_PlayerMovementType.PLAYER_CHANGE:
                lvcSpeed = Pr_Player.Pr_TeamScript.Pr_TeamStrengthValues.PLAYER_SPEED_PLAYER_CHANGE;
                break;
            default:
                lvcSpeed = Pr_Player.Pr_TeamScript.Pr_TeamStrengthValues.PLAYER_SPEED_NORMAL + (lvcStrength * lvcStrengthModificator);
                break;
        }
        return lvcSpeed;
    }

    /// <summary>
    /// Gets the time player need to get to position.
    /// </summary>
    /// <returns>The time player need to get to position.</returns>
    /// <param name="vrpEndPos">Vrp end position.</param>
    public float GetTimePlayerNeedToGetToPosition(Vector3 vrpEndPos, En_PlayerMovementType vrpMovementType)
    {
        float lvcSpeed = GetPlayerMovementSpeedDependOfType(vrpMovementType);
        return CalculateTimePlayerNeedToGetToPosition(transform.position, vrpEndPos, lvcSpeed);
    }

    /// <summary>
    /// Calculates the max distance in time.
    /// </summary>
    /// <returns>The max distance in time.</returns>
    /// <param name="vrpTime">Vrp time.</param>
    /// <param name="vrpType">Vrp type.</param>
    public float CalculateMaxDistanceInTime(float vrpTime, En_PlayerMovementType vrpType)
    {
        float lvcSpeed = GetPlayerMovementSpeedDependOfType(vrpType);
        return vrpTime * lvcSpeed;
    }

    private void InvokeEventOnPosition(bool vrpCanceled)
    {
        if (Ev_OnPlayerGotToPosition != null)
        {
            // The event sends this object's PlayerScript and the position at the moment it fires,
            // not necessarily the target.
            Ev_OnPlayerGotToPosition(GetComponent<PlayerScript>(), transform.position, vrpCanceled);
        }
    }

    private void InvokeEventMovementStarted()
    {
        if (Ev_OnPlayerMovementStarted != null)
        {
            Ev_OnPlayerMovementStarted();
        }
    }

    private void InvokeEventMovementFinished()
    {
        if (Ev_OnPlayerMovementFinished != null)
        {
			Ev_OnPlayerMovementFinished();
        }
    }
}
