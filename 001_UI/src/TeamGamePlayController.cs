/*
 * Runs one team's part of a rally as a three-stage cycle (Defend, Pass, Strike), held in a
 * three-slot array with an index into it. Init stores the team, rules and opponent. It then
 * rewinds the cycle, subscribes to every team player's ball-collision event and initialises each
 * stage controller present, so that each stage's controller lookup returns this instance. While
 * Pr_Working is true, a player collision is packed with the ball position, current stage and touch
 * count and handed to the current stage. If that stage reports the touch as handled, the index
 * moves on and wraps back to Defend after Strike. Helper methods pick the players able to take the
 * ball and decide which trajectory point, if any, the team has to defend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TeamGamePlayController : EventsBase, I_TeamGamePlayController
{
    
    /// <summary>
    /// Serve is initialised and hooked up like the other stages, but ResetCurrentControllers never
    /// puts it in a cycle slot and Reset does not reset it.
    /// </summary>
    public TeamGamePlayServe Serve;
    public TeamGamePlayDefense Defense;
    public TeamGamePlayPass Pass;
    public TeamGamePlayStrike Strike;

    /// <summary>
    /// Slot index of the current stage: 0 is Defend, 1 is Pass, 2 is Strike, as mapped by
    /// GetCurrentStage.
    /// </summary>
    protected int vrcCurrentControllerIndex;

    /// <summary>
    /// Holds three slots, created once by ResetCurrentControllers. SetNextController can swap out
    /// the slot after the current one until the next reset.
    /// </summary>
    protected TeamGamePlayBase[] vrcCurrentControllers;

    /// <summary>
    /// Subclasses decide how a trajectory change reaches the stages. The match controller forwards
    /// it to the current stage.
    /// </summary>
    public abstract void OnEventBallTrajectoryChanged(TeamGamePlayController vrpController, TeamGamePlayTrajectoryChangedInfo vrpInfo);

    public TeamScript Pr_Team { get; internal set; }

    /// <summary>
    /// Reads through Pr_Team, so it cannot be used after DeInitController sets the team to null.
    /// </summary>
    public long Pr_TeamId { get { return Pr_Team.TeamID; } }

    public TeamScript Pr_OpponentTeam { get; internal set; }

    private CrosshairsManager vrcCrosshairs;

    /// <summary>
    /// On first use it searches the scene and caches the result. If no CrosshairsManager exists,
    /// the search repeats on every access and returns null.
    /// </summary>
    public CrosshairsManager Pr_CorsshairsManager
    {
        get
        {
            if(vrcCrosshairs == null)
            {
                vrcCrosshairs = FindObjectOfType<CrosshairsManager>();
            }

            return vrcCrosshairs;
        }
    }

    private BallScript vrcBall;

    /// <summary>
    /// Same lazy scene search and cache as the crosshairs manager, here for the single ball.
    /// </summary>
    public BallScript Pr_Ball
    {
        get
        {
            if(vrcBall == null)
            {
                vrcBall = FindObjectOfType<BallScript>();
            }

            return vrcBall;
        }
    }

    /// <summary>
    /// Both properties read live from Pr_Team, so they follow the team's current lineup and
    /// position set.
    /// </summary>
    public PlayerScript[] Pr_PlayingPlayers { get { return Pr_Team.Pr_CurrentlyPlayingPlayers; } }
    public TeamPositionBase Pr_CurrentPositionSet { get { return Pr_Team.Pr_Positions.Pr_CurrentPositionSet; } }

    public GameRulesInfo Pr_RulesInfo { get; internal set; }

    private bool vrcWorking;

    /// <summary>
    /// Gates OnPlayerCollidedWithBall. OnEventStart sets it to true and OnEventStop sets it to
    /// false.
    /// </summary>
    public bool Pr_Working
    {
        get { return vrcWorking; }
        set { vrcWorking = value; }
    }

    /// <summary>
    /// Team and rules are stored first because InitPlayers and InitPlayControllers read Pr_Team.
    /// Init does not set Pr_Working, so collisions are ignored until OnEventStart runs.
    /// </summary>
    public virtual void Init(TeamScript vrpTeam, GameRulesInfo vrpRulesInfo, GameRulesMatchDifficultyValues vrpDifficulty, TeamScript vrpOpponentTeam)
    {
        Pr_Team = vrpTeam;
        Pr_RulesInfo = vrpRulesInfo;
        Pr_OpponentTeam = vrpOpponentTeam;

        this.ResetCurrentControllers();

        this.InitPlayers();
        this.InitPlayControllers(vrpDifficulty, vrpTeam.Pr_TeamStrengthValues.Pr_StrengthInfo);
    }

    /// <summary>
    /// Reset runs before Pr_Team is cleared, as it reads Pr_Team.IsTeamUp for the crosshairs.
    /// </summary>
    public virtual void DeInitController()
    {
        // Handlers are detached while Pr_Team is still set, since DeInitPlayers walks
        // Pr_Team.Players.
        this.DeInitPlayControllers();
        this.DeInitPlayers();

        Reset();

        Pr_Team = null;
        Pr_RulesInfo = null;
    }

    /// <summary>
    /// Each stage that is not null is given this team's side of the net, the difficulty and the
    /// team strength. Its Ev_GetController is then answered by OnEventGetController so the stage
    /// can reach this controller. Null stage fields are skipped.
    /// </summary>
    protected virtual void InitPlayControllers(GameRulesMatchDifficultyValues vrpDifficulty, TeamStrengthInfo vrpStrength)
    {
        if(Defense != null)
        {
            Defense.Init(Pr_Team.IsTeamUp, vrpDifficulty, vrpStrength);
            Defense.Ev_GetController += OnEventGetController;
        }

        if(Pass != null)
        {
            Pass.Init(Pr_Team.IsTeamUp, vrpDifficulty, vrpStrength);
            Pass.Ev_GetController += OnEventGetController;
        }

        if(Strike != null)
        {
            Strike.Init(Pr_Team.IsTeamUp, vrpDifficulty, vrpStrength);
            Strike.Ev_GetController += OnEventGetController;
        }

        if(Serve != null)
        {
            Serve.Init(Pr_Team.IsTeamUp, vrpDifficulty, vrpStrength);
            Serve.Ev_GetController += OnEventGetController;
        }
    }

    /// <summary>
    /// Only detaches the controller lookups; the stages' own Init state is left as is.
    /// </summary>
    protected virtual void DeInitPlayControllers()
    {
        if(Defense != null)
        {
            Defense.Ev_GetController -= OnEventGetController;
        }

        if(Pass != null)
        {
            Pass.Ev_GetController -= OnEventGetController;
        }

        if(Strike != null)
        {
            Strike.Ev_GetController -= OnEventGetController;
        }

        if(Serve != null)
        {
            Serve.Ev_GetController -= OnEventGetController;
        }
    }

    protected virtual void DeInitPlayers()
    {
        // Walks every player in Pr_Team.Players, not only the ones currently playing, which
        // matches the set that InitPlayers subscribed.
        foreach(var player in Pr_Team.Players)
        {
            player.Pr_ColliderActions.Ev_PlayerCollidedWithBall -= OnPlayerCollidedWithBall;
        }
    }

    protected virtual void InitPlayers()
    {
        // Every team player is subscribed, so a collision from any of them reaches
        // OnPlayerCollidedWithBall.
        foreach(var player in Pr_Team.Players)
        {
            player.Pr_ColliderActions.Ev_PlayerCollidedWithBall += OnPlayerCollidedWithBall;
        }
    }

    /// <summary>
    /// Returns this instance no matter which stage asks.
    /// </summary>
    private TeamGamePlayController OnEventGetController(TeamGamePlayBase vrpInvokingController)
    {
        return this;
    }

    protected virtual TeamGamePlayBase GetCurrentController()
    {
        // Can return null when the matching stage field was null at the last reset.
        return this.vrcCurrentControllers[vrcCurrentControllerIndex];
    }

    /// <summary>
    /// The limit is fixed at 3 rather than the array length. Example: after a handled Strike the
    /// index goes from 2 to 3 and is set to 0, so play restarts at Defend.
    /// </summary>
    protected virtual void IncrementCurrentController()
    {
        this.vrcCurrentControllerIndex++;

        if(this.vrcCurrentControllerIndex >= 3)
        {
            this.vrcCurrentControllerIndex = 0;
        }
    }

    protected virtual int GetCurrentTouchCount()
    {
        // Picks the rules' touch count for this team's side of the net.
        return Pr_Team.IsTeamUp == false ? Pr_RulesInfo.Pr_TeamDownTouchCount : Pr_RulesInfo.Pr_TeamUpTouchCount;
    }

    /// <summary>
    /// Any index outside 0 to 2 falls back to Defend.
    /// </summary>
    protected virtual En_PlayStageType GetCurrentStage()
    {
        switch(this.vrcCurrentControllerIndex)
        {
            case 0:
                return En_PlayStageType.Defend;

            case 1:
                return En_PlayStageType.Pass;

            case 2:
                return En_PlayStageType.Strike;
        }

        return En_PlayStageType.Defend;
    }

    protected virtual void OnPlayerCollidedWithBall(PlayerScript vrpScript, En_PlayerColliderType vrpType)
    {
        // Collisions while stopped are dropped without reaching any stage.
        if(Pr_Working == false)
        {
            return;
        }

        TeamGamePlayBase lvController = GetCurrentController();

        if(lvController != null)
        {
            var lvData = CreateCollisionInfo(vrpScript, vrpType);

            // Only a true result advances the stage; a rejected touch keeps the team in the same
            // stage for the next collision.
            if(lvController.OnEventPlayerCollidedWithBall(this, lvData) == true)
            {
                IncrementCurrentController();
            }
        }
    }

    /// <summary>
    /// Flags the given stage as working and the stages in the other slots as not working, so at
    /// most one slot's stage is flagged at a time.
    /// </summary>
    protected void SetControllerWorking(TeamGamePlayBase vrpController)
    {
        foreach(var controller in this.vrcCurrentControllers)
        {
            if(controller == vrpController)
            {
                controller.Pr_Working = true;
            }
            else
            {
                controller.Pr_Working = false;
            }
        }
    }

    /// <summary>
    /// Captures a snapshot at collision time: ball position and trajectories come from the scene
    /// ball, the stage comes from the current index and the touch count comes from the rules for
    /// this side.
    /// </summary>
    protected virtual TeamGamePlayPlayerCollisionInfo CreateCollisionInfo(PlayerScript vrpScript, En_PlayerColliderType vrpType)
    {
        TeamGamePlayPlayerCollisionInfo rVal = new TeamGamePlayPlayerCollisionInfo();

        rVal.Pr_BallPosition = Pr_Ball.transform.position;
        rVal.Pr_ColliderType = vrpType;
        rVal.Pr_Player = vrpScript;
        rVal.Pr_Stage = GetCurrentStage();
        rVal.Pr_TeamTouchCount = GetCurrentTouchCount();
        rVal.Pr_Trajectories = Pr_Ball.Pr_BallTrajectory;

        return rVal;
    }

    /// <summary>
    /// Only replaces the slot after the current one. Example: at index 0 it replaces the Pass slot;
    /// at index 2 (Strike) the call does nothing. ResetCurrentControllers undoes the replacement.
    /// </summary>
    public virtual void SetNextController(TeamGamePlayBase vrpNextController)
    {
        if(vrcCurrentControllerIndex < vrcCurrentControllers.Length - 1)
        {
            vrcCurrentControllers[vrcCurrentControllerIndex + 1] = vrpNextController;
        }
    }

    public virtual void OnEventStart()
    {
        Pr_Working = true;
    }

    /// <summary>
    /// The array is reused across calls. Each call rewinds to Defend and restores Defense, Pass and
    /// Strike, discarding any SetNextController swap.
    /// </summary>
    protected virtual void ResetCurrentControllers()
    {
        if(vrcCurrentControllers == null)
        {
            vrcCurrentControllers = new TeamGamePlayBase[3];
        }

        vrcCurrentControllerIndex = 0;
        vrcCurrentControllers[0] = Defense;
        vrcCurrentControllers[1] = Pass;
        vrcCurrentControllers[2] = Strike;
    }

    public virtual void OnEventStop()
    {
        Pr_Working = false;
    }

    public void Reset()
    {
        // Stops first so collisions are ignored. It then rewinds the cycle, resets the three cycle
        // stages and clears this side's crosshairs.
        OnEventStop();

        ResetCurrentControllers();

        if(Defense != null)
        {
            Defense.Reset();
        }

        if(Pass != null)
        {
            Pass.Reset();
        }

        if(Strike != null)
        {
            Strike.Reset();
        }

        Pr_CorsshairsManager.DestroyAllCrosshairs(Pr_Team.IsTeamUp);
    }

    /// <summary>
    /// Builds the list of playing players who can take the ball. It leaves out the player with
    /// vrpExcludePlayerId, the last toucher when that player is on this team, players whose next
    /// action stays locked for at least vrpTimeBallToTarget and, if asked, players in the real or
    /// imitated block.
    /// </summary>
    public List<PlayerScript> CreatePlayingPlayersList(TeamGamePlayTrajectoryChangedInfo vrpDataForPlayerToExclude, float vrpTimeBallToTarget, bool vrpRemoveBlockingPlayers, long vrpExcludePlayerId = -1)
    {
        List<PlayerScript> rVal = new List<PlayerScript>(6);

        // Stays -1 when there is no last toucher or the last toucher belongs to the other team.
        float lvExcludeId = -1;

        if(vrpDataForPlayerToExclude != null && vrpDataForPlayerToExclude.Pr_TouchBallInfo != null && vrpDataForPlayerToExclude.Pr_TouchBallInfo.Pr_PlayerTouched != null)
        {
            var lvInfoToExc = vrpDataForPlayerToExclude.Pr_TouchBallInfo.Pr_PlayerTouched.Pr_PlayerInfo;

            // The last toucher's team is compared with the team of the first playing player, so
            // only a touch by this team excludes its own player.
            if(Pr_PlayingPlayers != null && Pr_PlayingPlayers.Length > 0 && Pr_PlayingPlayers[0].Pr_PlayerInfo.Pr_TeamId == lvInfoToExc.Pr_TeamId)
            {
                lvExcludeId = lvInfoToExc.Pr_PlayerId;
            }
        }

        foreach(var player in Pr_PlayingPlayers)
        {
            var lvId = player.Pr_PlayerInfo.Pr_PlayerId;

            if(lvId == vrpExcludePlayerId || lvId == lvExcludeId)
            {
                continue;
            }

            // Example: with the ball due in 0.5, a player who can act again in 0.4 is kept, while
            // one with 0.6 left is dropped.
            if(player.CanPlayerUseNextAction() == false && player.GetLeftTimeToUseNextAction() >= vrpTimeBallToTarget)
            {
                continue;
            }

            if(vrpRemoveBlockingPlayers == true)
            {
                // Both the real block set and its imitated variant are checked; a player found in
                // either is left out.
                var lvPositions = Pr_Team.Pr_Positions;

                var lvSetBlock = lvPositions.Pr_PositionBlock;
                var lvImitationRandom = lvPositions.Pr_PositionBlockImitated;

                if(lvSetBlock != null && lvSetBlock.Pr_PlayersInBlock != null && lvSetBlock.Pr_PlayersInBlock.Count > 0)
                {
                    if(lvSetBlock.Pr_PlayersInBlock.Contains(player))
                    {
                        continue;
                    }
                }

                if(lvImitationRandom != null && lvImitationRandom.Pr_PlayersInBlock != null && lvImitationRandom.Pr_PlayersInBlock.Count > 0)
                {
                    if(lvImitationRandom.Pr_PlayersInBlock.Contains(player))
                    {
                        continue;
                    }
                }
            }

            rVal.Add(player);
        }
        
        return rVal;
    }

    /// <summary>
    /// Returns the trajectory point this team should play, or null when it should not defend.
    /// Touch-info rules run first, then the near-net point and then the ground point.
    /// </summary>
    public BallTrajectoryInfo CheckBallShouldBeDefended(List<BallTrajectoryInfo> vrpTrajectories, float vrpNetHeight, float vrpBallColliderRadius, PlayerTouchedBallInfo vrpTouchBallInfo)
    {
        if(vrpTouchBallInfo != null)
        {
            // The ball from this team's own serve is never defended by this team.
            if(vrpTouchBallInfo.Pr_TouchType == En_PlayerTouchType.Serve && vrpTouchBallInfo.Pr_PlayerTouched.Pr_TeamId == Pr_TeamId)
            {
                return null;
            }

            // An opponent's second-touch pass whose target stays on their own side is not coming
            // over, so there is nothing to defend.
            if(vrpTouchBallInfo.Pr_TouchType == En_PlayerTouchType.Pass && vrpTouchBallInfo.Pr_TeamTouchCount == 2 && vrpTouchBallInfo.Pr_PlayerTouched.Pr_TeamId != Pr_TeamId && CheckIfTargetIsOnOtherSide(vrpTouchBallInfo.Pr_SupposedTarget) == true)
            {
                return null;
            }

            // This team's own second-touch pass aimed at its own side is played at the trajectory
            // point that best matches the pass target.
            if(vrpTouchBallInfo.Pr_TeamTouchCount == 2 && vrpTouchBallInfo.Pr_PlayerTouched.Pr_TeamId == Pr_TeamId && vrpTouchBallInfo.Pr_TouchType == En_PlayerTouchType.Pass && CheckIfTargetIsOnOtherSide(vrpTouchBallInfo.Pr_SupposedTarget) == false)
            {
                return BallTrajectoryInfo.FindBestTrajectoryForPosition(vrpTrajectories, vrpTouchBallInfo.Pr_SupposedTarget);
            }
        }

        var lvTrajectoryNet = BallTrajectoryInfo.FindTrajectoryNearNet(vrpTrajectories);
        var lvTrajectoryGround = BallTrajectoryInfo.FindTrajectoryGround(vrpTrajectories);

        if(lvTrajectoryNet != null)
        {
            // A near-net point counts when it is no higher than the net plus the ball radius.
            // Example: with a net of 2.43 and a radius of 0.1, a point at y 2.5 is returned and
            // one at 2.6 is not.
            if(lvTrajectoryNet.Pr_Position.y <= vrpNetHeight + vrpBallColliderRadius)
            {
                return lvTrajectoryNet;
            }
        }

        // Otherwise the ground point is defended only if it lands on this team's side.
        if(CheckIfTargetIsOnOtherSide(lvTrajectoryGround.Pr_Position) == false)
        {
            return lvTrajectoryGround;
        }

        return null;
    }

    /// <summary>
    /// The up team owns positive z and the down team owns negative z. A target at z exactly 0
    /// counts as the other side for both teams.
    /// </summary>
    protected virtual bool CheckIfTargetIsOnOtherSide(Vector3 vrpTargetBallPosition)
    {
        if(Pr_Team.IsTeamUp == true && vrpTargetBallPosition.z > 0)
        {
            return false;
        }

        if(Pr_Team.IsTeamUp == false && vrpTargetBallPosition.z < 0)
        {
            return false;
        }

        return true;
    }
}
