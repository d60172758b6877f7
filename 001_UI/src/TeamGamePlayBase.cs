/*
 * Shared base for one team's ball-handling gameplay: it remembers which player id should take the
 * next touch, whether the team is active, and which half of the field it owns (split by the sign
 * of z). Init must run before trajectory handling, because it creates the receiving-player
 * selector and fills the PassValues that the timing and pass-position helpers read. When the
 * ball's trajectory changes, OnEventBallTrajectoryChangedSelectPlayer picks a receiver, stores its
 * id and passes control to the PlayerSelected hook. When a player then touches the ball,
 * OnEventPlayerCollidedWithBall checks that same id and other gates before the subclass handles
 * the touch, and Reset stops the crosshair and clears the id.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TeamGamePlayBase : EventsBase, I_TeamGamePlayController
{
    #region Variables, properties and events
    public delegate TeamGamePlayController OnEventGetController(TeamGamePlayBase vrpInvokingController);

    /// <summary>
    /// Created in Init from the team side, so any receiver selection must come after Init.
    /// </summary>
    protected TeamSelectReceivingPlayer vrcSelectReceivingPlayer;

    bool vrcWorking;

    /// <summary>
    /// -1 means no player is chosen. ResetPlayerForAction and a handled collision both set it back
    /// to -1, and HasSetPlayerForAction counts any value of 0 or more as set.
    /// </summary>
    public long Pr_PlayerIdForAction { get; set; }

    public CrosshairController Pr_CrosshairController { get; set; }

	public event OnEventGetController Ev_GetController;

    public bool Pr_IsTeamUp
    {
        get;
        set;
    }

	public bool Pr_Working
	{
		set
		{
			vrcWorking = value;
		}

		get
		{
			return vrcWorking;
		}
	}

	#endregion

	#region Abstract methods
	protected abstract bool IsCorrectCollider(En_PlayerColliderType vrpType);
	public abstract bool OnPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo);
	public abstract void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo);

	#endregion

	#region Class methods and functions
	public TeamPassValues PassValues = new TeamPassValues();

	public void Init(bool vrpTeamIsUp, GameRulesMatchDifficultyValues vrpMatchDifficult, TeamStrengthInfo vrpStrength)
    {
        vrcSelectReceivingPlayer = new TeamSelectReceivingPlayer(vrpTeamIsUp);
        Pr_IsTeamUp = vrpTeamIsUp;
        PassValues.Pr_MatchDifficultyValues = vrpMatchDifficult;
        PassValues.Pr_StrengthInfo = vrpStrength;
	}

    /// <summary>
    /// Raises Ev_GetController with this instance; returns null when there are no subscribers.
    /// </summary>
    public TeamGamePlayController GetController()
    {
        if (Ev_GetController != null)
        {
            return Ev_GetController(this);
        }

        return null;
    }

    /// <summary>
    /// True only when the flag is set, a crosshair is assigned and that crosshair reports it is
    /// working. A missing crosshair counts as not in progress.
    /// </summary>
    public bool IsWorkingAndInProgress()
    {
        if (!Pr_Working)
        {
            return false;
        }

        if (Pr_CrosshairController == null)
        {
            return false;
        }

        return Pr_CrosshairController.IsWorking();
    }

    public PlayerScript GetPlayerWithId(long vrpPlayerId, TeamGamePlayController vrpController=null)
    {
        TeamGamePlayController vrlController = vrpController;
        if (vrlController == null)
        {
            vrlController = GetController();
        }

        if (vrlController == null)
        {
            return null;
        }

        return vrlController.Pr_Team.GetPlayerById(vrpPlayerId);
    }

    public bool HasSetPlayerForAction()
    {
        return (Pr_PlayerIdForAction>=0);
    }

    public bool IsCorrectPlayerForAction(long vrpPlayerId)
    {
        return (Pr_PlayerIdForAction == vrpPlayerId);
    }

    public Vector3 CreatePositionForPlayerFromBall(Vector3 vrpBallPosition)
    {
        return new Vector3(vrpBallPosition.x, 0, vrpBallPosition.z);
    }

    /// <summary>
    /// Picks a uniform point inside a disc of vrpRadius around vrpPosition in the XZ plane and sets
    /// y to 0, so vrpPosition.y is ignored.
    /// </summary>
    public virtual Vector3 RandomPositionFromCenterWithRadius(Vector3 vrpPosition, float vrpRadius, float vrpSmallestRadius)
    {
        Vector2 vrlXY = Random.insideUnitCircle * vrpRadius;

        float vrlX = vrpPosition.x + vrlXY.x;
        float vrlZ = vrpPosition.z + vrlXY.y;

        Vector3 vrlPosition = new Vector3(vrlX, 0, vrlZ);

        return vrlPosition;
    }

	/// <summary>
	/// x falls in [-5.5, 5.6]. z covers the team's own half plus 2 units past z = 0: [-2, 12] for
	/// the up team and [-12, 2] for the other.
	/// </summary>
	public Vector3 RandomPositionInField()
	{
		float vrlX = UnityEngine.Random.Range(-5.5f, 5.6f);
        float vrlZ = 0;

        if(Pr_IsTeamUp)
        {
            vrlZ = UnityEngine.Random.Range(-2f, 12f);
        }
        else
        {
            vrlZ = UnityEngine.Random.Range(-12f, 2f);
        }

		return new Vector3(vrlX, 0f, vrlZ);
	}

    /// <summary>
    /// Weighted pick. Each weight is clamped to [0, 1] in place, which changes the caller's array,
    /// and the running sum (also capped at 1) is compared with one random roll. Example: weights
    /// {0.2, 0.5, 0.3} and a roll of 0.6 give sums 0.2 and then 0.7, so index 1 is returned. If the
    /// weights sum to less than the roll, the last index is returned; an empty array returns -1.
    /// </summary>
    public int Chance(float[] vrpPercentChance, out float vrpRandomedValue)
    {
		float vrlChance = 0f;
		float vrlRandomNumber = Random.value;
        vrpRandomedValue = vrlRandomNumber;

		for (int i = 0; i < vrpPercentChance.Length; i++)
		{
            vrpPercentChance[i] = Mathf.Clamp01(vrpPercentChance[i]);

			vrlChance += vrpPercentChance[i];
            vrlChance = Mathf.Clamp01(vrlChance);

			if (vrlRandomNumber <= vrlChance)
			{
				return i;
			}
		}

		return (vrpPercentChance.Length - 1);
	}

	/// <summary>
	/// Linear blend from the worst time at 0 to the best time at 1. Example: worst 2, best 1 and
	/// 0.5 give a scale of -1 and a result of -0.5 + 2 = 1.5.
	/// </summary>
	public virtual float CalculateHowFast(float vrpPercentRadius)
    {
        float vrlScale = PassValues.GetBestTimeValue() - PassValues.GetWorstTimeValue();

        return (vrlScale * vrpPercentRadius) + PassValues.GetWorstTimeValue();
    }

    /// <summary>
    /// z = 0 splits the halves, so a ball exactly at 0 is on neither side.
    /// </summary>
    public bool IsBallOnCorrectSideForTeam(Vector3 vrpBallPosition)
    {
        if(Pr_IsTeamUp)
        {
            return (vrpBallPosition.z > 0);
        }
        else
        {
            return (vrpBallPosition.z < 0);
        }
    }

	public static Vector3 MoveVectorInDirection(Vector3 vrpVector, Vector3 vrpDirection, float vrpMaxDistance)
	{
		return vrpVector + (vrpDirection * vrpMaxDistance);
	}

	/// <summary>
	/// Moves the point, then clamps z so it stays at least 0.25 inside the team's half. Example: up
	/// team, z = 1, direction back, distance 2 gives z = -1, which is clamped to 0.25.
	/// </summary>
	public Vector3 MoveVectorInDirectionForTeam(Vector3 vrpVector, Vector3 vrpDirection, float vrpMaxDistance)
	{
        Vector3 vrlReturn = MoveVectorInDirection(vrpVector, vrpDirection, vrpMaxDistance);

        if(Pr_IsTeamUp)
        {
            vrlReturn.z = Mathf.Max(vrlReturn.z, 0.25f);
        }
        else
        {
            vrlReturn.z = Mathf.Min(vrlReturn.z, -0.25f);
        }

        return vrlReturn;
	}

	/// <summary>
	/// The up team moves toward -z and the other team toward +z, so both head toward z = 0, and the
	/// clamp stops them 0.25 short of it.
	/// </summary>
	public Vector3 MoveVectorForwardToNetForTeam(Vector3 vrpVector, float vrpMaxDistance)
	{
        Vector3 vrlDirection = ((!Pr_IsTeamUp) ? (Vector3.forward) : (Vector3.back));

        return MoveVectorInDirectionForTeam(vrpVector, vrlDirection, vrpMaxDistance);
	}

	protected virtual Vector3 GetPassPosition(Vector3 vrpCenter, float vrpRadius)
    {
        return RandomPositionFromCenterWithRadius(vrpCenter, vrpRadius, PassValues.GetBestScale());
    }

    public virtual float GetPassTime(float vrpAccuracyPercent)
    {
        return CalculateHowFast(vrpAccuracyPercent);
    }

    public void ResetPlayerForAction()
    {
        Pr_PlayerIdForAction = -1;
    }

    /// <summary>
    /// Clears the working flag and the chosen id, so collisions are refused until a new receiver is
    /// selected and the flag is set again.
    /// </summary>
    public virtual void Reset()
    {
        Pr_Working = false;
        ResetPlayerForAction();

        if (Pr_CrosshairController != null)
        {
            Pr_CrosshairController.Stop();
        }
    }

    protected virtual void MovePlayerToPosition(Vector3 vrpPosition, PlayerScript vrpPlayer)
    {
        Vector3 vrlPosition = new Vector3(vrpPosition.x, vrpPlayer.transform.position.y, vrpPosition.z);

        vrpPlayer.Pr_Movement.MovePlayerToPosition(vrlPosition, En_PlayerMovementType.NORMAL, false, false);
    }

    /// <summary>
    /// The first array holds the receiver and the last player to touch the ball; the second holds
    /// only the receiver.
    /// </summary>
    public virtual void MovePlayersToAttackingPositions(TeamGamePlayController vrpController, PlayerScript vrpPlayerToReceiveBall)
    {
        vrpController.Pr_Team.Pr_Positions.MovePlayersToAttackingPositions(new PlayerScript[] { vrpPlayerToReceiveBall, vrpController.Pr_Ball.Pr_LastPlayerTouchedBall },
                                                                           new PlayerScript[] { vrpPlayerToReceiveBall });
    }

	/// <summary>
	/// The gates run in this order: team working, ball on the own half, touching player is the
	/// chosen one, collider type accepted by the subclass, and fewer than 3 team touches (a count
	/// of 3 is refused). The id is cleared to -1 only when the subclass handles the touch, so the
	/// same player cannot trigger twice without a new selection.
	/// </summary>
	public bool OnEventPlayerCollidedWithBall(TeamGamePlayController vrpController, TeamGamePlayPlayerCollisionInfo vrpCollisionInfo)
	{
		if (!Pr_Working)
		{
			return false;
		}

		if (!IsBallOnCorrectSideForTeam(vrpCollisionInfo.Pr_BallPosition))
        {
            return false;
        }

        if(!IsCorrectPlayerForAction(vrpCollisionInfo.Pr_Player.Pr_PlayerInfo.Pr_PlayerId))
        {
            return false;
        }

        if(!IsCorrectCollider(vrpCollisionInfo.Pr_ColliderType))
        {
            return false;
        }

        if(vrpCollisionInfo.Pr_TeamTouchCount >= 3)
        {
            return false;
        }

        if(OnPlayerCollidedWithBall(vrpController, vrpCollisionInfo))
        {
            Pr_PlayerIdForAction = -1;
            return true;
        }

        return false;
	}

    /// <summary>
    /// Asks the selector for the best receiver at the supposed target. If it returns no result,
    /// falls back to the player closest to that target; in that case the trajectory's remaining
    /// time replaces the time from the closest-player search, and the target is projected to the
    /// ground. The id is stored before the hook runs, so the hook and later collision checks both
    /// see it.
    /// </summary>
    protected virtual void OnEventBallTrajectoryChangedSelectPlayer(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo, En_PlayStageType vrpStage)
    {
        PlayerScript vrlPlayerToReceiveBall = null;
        float vrlTimeToTarget = 0;
        Vector3 vrlPositionReceiveBall;

        var vrlTrajectory = vrpInfo.Pr_SupposedTarget;

		List<PlayerScript> vrlPlayingPlayers = vrpController.CreatePlayingPlayersList(vrpInfo, vrlTrajectory.GetLeftTimeToPosition(), true, -1);

		ReceivingPlayerResult vrlResult = vrcSelectReceivingPlayer.FindPlayerToReceiveBall(vrlPlayingPlayers, vrpInfo.Pr_CurrentBallPosition,
                                                                                           vrpInfo.Pr_Trajectories, vrlTrajectory.Pr_Position,
                                                                                           vrpController.Pr_CurrentPositionSet,
                                                                                           vrlTrajectory.GetLeftTimeToPosition(), vrpStage, 0f);
		
		if(vrlResult == null)
		{
			vrlPlayerToReceiveBall = vrcSelectReceivingPlayer.FindClosestPlayerToTarget(vrlTrajectory.Pr_Position, out vrlTimeToTarget, vrlPlayingPlayers);
            vrlTimeToTarget = vrlTrajectory.GetLeftTimeToPosition();
            vrlPositionReceiveBall = CreatePositionForPlayerFromBall(vrlTrajectory.Pr_Position);
		}

		else
		{
			vrlPlayerToReceiveBall = vrlResult.Pr_Player;
            vrlTimeToTarget = vrlResult.Pr_TimeBallToTarget;
            vrlPositionReceiveBall = vrlResult.Pr_Position;
        }

		Pr_PlayerIdForAction = vrlPlayerToReceiveBall.Pr_PlayerInfo.Pr_PlayerId;
        OnEventBallTrajectoryChangedPlayerSelected(vrpController, vrpInfo, vrlPlayerToReceiveBall, vrlTimeToTarget, vrlPositionReceiveBall);
    }

    protected virtual void OnEventBallTrajectoryChangedPlayerSelected(TeamGamePlayController vrpController,
                                                                      TeamGamePlayTrajectoryChangedInfo vrpInfo,
                                                                      PlayerScript vrpPlayerToReceiveBall,
                                                                      float vrpTimeToTarget,
                                                                      Vector3 vrpPositionReceiveBall) { }
	#endregion
}
