/*
 * Drives a team's block from touch input. OnInit wires global events; when this team's block
 * position is set, SetBlockCollidersEnabled rebuilds the supposed and imitated player lists,
 * highlights those players and binds each touch area to one of them. A stationary touch then calls
 * InvokeBlockIfCan, which configures and starts each eligible player's block sequence. Clearing
 * the block for this team, a scored point, or a pass as the team's first touch turns touches and
 * glows off and empties the lists. Timings come from current difficulty values, with stay-in-air
 * time raised by team block strength.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamPlayBlockController : EventsBase, I_Team {
    /// <summary>
    /// Touch areas are matched to block players by index: area i follows Pr_PlayersInBlock[i].
    /// </summary>
    public TouchUserInfo[] TouchUserInfos;
    public TeamPlayBlockController() {

    }

    #region Properties.
    #region Internal.

    /// <summary>
    /// Get reference to team.
    /// </summary>
    public TeamScript Pr_Team { get; internal set; }
    /// <summary>
    /// Get reference to game rules.
    /// </summary>
    public GameRules Pr_GameRules { get; internal set; }
    /// <summary>
    /// Get players which should be involved in current block - used when different imitated and supposed players are involved.
    /// </summary>
    public List<PlayerScript> Pr_PlayersInBlock { get; internal set; }
    /// <summary>
    /// Get supposed players involved in block.
    /// </summary>
    public List<PlayerScript> Pr_PlayersInBlockSupposed { get; internal set; }
    /// <summary>
    /// Get imitated players involved in block.
    /// </summary>
    public List<PlayerScript> Pr_PlayersInBlockImitated { get; internal set; }
    #endregion
    #endregion



    bool Pr_SupposedBlock = true;

    #region Methods.


    /// <summary>
    /// Init controller
    /// </summary>
    /// <param name="vrpTeam"> source team</param>
    public void OnInit(TeamScript vrpTeam) {
        Pr_Team = vrpTeam;
        Pr_GameRules = GameObject.FindObjectOfType<GameRules>();
        // Touch areas are subscribed and disabled before the global events are hooked up, so no
        // block event enables them first.
        OnInited();
        Pr_EventsManager.Ev_TeamBlockSet += OnEventTeamBlockSet;
        Pr_EventsManager.Ev_TeamBlockCleared += OnEventTeamBlockCleared;
        Pr_EventsManager.Ev_TeamScoredPoint += OnEventTeamScoredPoint;
        Pr_EventsManager.Ev_PlayerTouchedBall += OnEventPlayerTouchedBall;
    }
    void OnEventTeamBlockSet(TeamPositionController vrpSender) {
        // Block-set events for the other team are ignored.
        if (vrpSender.Pr_Team == Pr_Team) {
            SetBlockCollidersEnabled(true);
        }
    }

    void OnEventPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender) {
        if (vrpInfo == null) {
            return;
        }
        // Only the team's first touch, and only when it is a pass, clears the block; later touches
        // leave it.
        if (vrpInfo.Pr_TeamTouchCount > 1) {//clear block only if first pass to team
            return;
        }
        if (vrpInfo.Pr_TouchType != En_PlayerTouchType.Pass) {
            return;
        }
        ClearBlock(null);
    }

    void OnEventTeamBlockCleared(TeamPositionController vrpSender) {
        ClearBlock(vrpSender.Pr_Team);
    }

    protected void ClearBlock(TeamScript vrpTeam) {
        // A null team means clear regardless of team; another team's clear is ignored.
        if ((vrpTeam == Pr_Team) || (vrpTeam == null)) {
            SetBlockCollidersEnabled(false);
        } else {
            return;
        }
        // Disabling colliders calls SetPlayersInBlock, which lights block players again, so this
        // loop over every team player is what leaves all glows off.
        foreach (PlayerScript vrLocScript in Pr_Team.Players) {
            DisableGlowAreaForPlayer(vrLocScript);
        }
        // The lists end empty, not null, so later count checks see zero players.
        Pr_PlayersInBlock = new List<PlayerScript>(3);
        Pr_PlayersInBlockSupposed = new List<PlayerScript>(3);
        Pr_PlayersInBlockImitated = new List<PlayerScript>(3);
    }

    /// <summary>
    /// Called when plaer is assigned to team and class is initialized
    /// </summary>
    protected virtual void OnInited() {
        if (TouchUserInfos != null) {
            foreach (TouchUserInfo vrLocInfo in TouchUserInfos) {
                if (vrLocInfo != null) {
                    vrLocInfo.Ev_TouchEvents += OnEventTouchUserInfo;
                    // Touch stays off until this team's block is set.
                    vrLocInfo.SetTouchEnable(false);
                }
            }
        }
    }

    void SetBlockCollidersEnabled(bool vrpEnabled) {
        if (TouchUserInfos != null) {
            // The lists are rebuilt on enable and on disable, so the index binding below always
            // uses current position data.
            SetPlayersInBlock();
            for (int i = 0; i < TouchUserInfos.Length; i++) {
                TouchUserInfo vrLocInfo = TouchUserInfos[i];
                if (vrLocInfo == null) {
                    continue;
                }
                vrLocInfo.SetTouchEnable(vrpEnabled);
                if (vrpEnabled) {
                    // Areas beyond the number of block players are enabled without a target.
                    if ((Pr_PlayersInBlock != null) && (Pr_PlayersInBlock.Count > i)) {
                        vrLocInfo.FollowTarget(Pr_PlayersInBlock[i].gameObject, Pr_PlayersInBlock[i].Pr_BlockType);
                    }
                } else {
                    vrLocInfo.UnfollowAnyTarget();
                }
            }
        }
    }

    void OnEventTouchUserInfo(TouchUserInfo vrpInfo, TouchPhase vrpPhase) {
        // Touches are ignored while the match is not in play.
        if (!Pr_Team.Pr_GameRules.IsGamePlaying()) {
            return;
        }
        switch (vrpPhase) {
            // Only a held, stationary touch triggers a block; other phases do nothing.
            case TouchPhase.Stationary:
                En_BlockType vrLocType = vrpInfo.GetFollowedType();
                InvokeBlockIfCan(vrLocType);
                break;
        }
    }

    public void SetDebugPlayersInBlock(List<PlayerScript> vrpPlayersInBlock) {
        Pr_PlayersInBlock = vrpPlayersInBlock;
    }

    /// <summary>
    /// Old glows are switched off first; supposed players are then added before imitated ones,
    /// which fixes the area-to-player order. A player found in both sources is added twice.
    /// </summary>
    protected void SetPlayersInBlock() {
        if ((Pr_PlayersInBlock != null) && (Pr_PlayersInBlock.Count > 0)) {
            foreach (PlayerScript vrLoc in Pr_PlayersInBlock) {
                DisableGlowAreaForPlayer(vrLoc);
            }
        }
        Pr_PlayersInBlock = new List<PlayerScript>(3);
        Pr_PlayersInBlockSupposed = new List<PlayerScript>(3);
        Pr_PlayersInBlockImitated = new List<PlayerScript>(3);
        if (Pr_Team.Pr_Positions.Pr_PositionBlock != null) {
            if ((Pr_Team.Pr_Positions.Pr_PositionBlock.Pr_PlayersInBlock != null) && (Pr_Team.Pr_Positions.Pr_PositionBlock.Pr_PlayersInBlock.Count > 0)) {
                foreach (PlayerScript vrLoc in Pr_Team.Pr_Positions.Pr_PositionBlock.Pr_PlayersInBlock) {
                    Pr_PlayersInBlock.Add(vrLoc);
                    Pr_PlayersInBlockSupposed.Add(vrLoc);
                    SetGlowAreaForPlayer(vrLoc);
                }
            }
        }
        if (Pr_Team.Pr_Positions.Pr_PositionBlockImitated != null) {
            if ((Pr_Team.Pr_Positions.Pr_PositionBlockImitated.Pr_PlayersInBlock != null) && (Pr_Team.Pr_Positions.Pr_PositionBlockImitated.Pr_PlayersInBlock.Count > 0)) {
                foreach (PlayerScript vrLoc in Pr_Team.Pr_Positions.Pr_PositionBlockImitated.Pr_PlayersInBlock) {
                    Pr_PlayersInBlock.Add(vrLoc);
                    Pr_PlayersInBlockImitated.Add(vrLoc);
                    SetGlowAreaForPlayer(vrLoc);
                }
            }
        }
    }

    protected float GetTimeToUpPos() {
        return Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty().BLOCK_JUMP_TIME;
    }
    protected float GetTimeStayInAir() {
        GameRulesMatchDifficultyValues vrLocDifficulty = Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty();
        // Strength 1 or less adds nothing; strength 3 adds twice the per-star modifier to the base
        // stay-in-air time.
        int vrLocModificatorStrength = Pr_Team.Pr_TeamStrengthValues.Pr_StrengthInfo.Pr_Block;
        vrLocModificatorStrength = Mathf.Max(0, vrLocModificatorStrength - 1);
        float vrLocResult = vrLocDifficulty.BLOCK_STAY_IN_AIR_TIME + vrLocModificatorStrength * vrLocDifficulty.STAR_BLOCK_STAY_IN_AIR_MODIFICATOR;
        return vrLocResult;
    }
    protected float GetTimeLandPos() {
        return Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty().BLOCK_LAND_TIME;
    }


    public void InvokeBlockIfCan(En_BlockType vrpBlockType, bool vrpDebug = false) {
        // With no player in the combined list, no event is raised and no player jumps.
        if ((Pr_PlayersInBlock == null) || (Pr_PlayersInBlock.Count == 0)) {
            return;
        }
        if (!vrpDebug) {
            InvokeEvent(En_EventsNames.TeamStartedBlock, Pr_Team.TeamID, this);
        }
        GameRulesMatchDifficultyValues vrLocDifficulty = Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty();
        // Any type other than Supposed selects the imitated players.
        List<PlayerScript> vrLocPlayers = (vrpBlockType == En_BlockType.Supposed) ? Pr_PlayersInBlockSupposed : Pr_PlayersInBlockImitated;
        foreach (PlayerScript vrLocScript in vrLocPlayers) {
            // Null players and players who cannot move are skipped; the others still block.
            if ((vrLocScript == null) || (vrLocScript.Pr_Movement.Pr_CantMove)) {
                continue;
            }

            vrLocScript.BlockHeleper.Pr_TimeToUpPos = GetTimeToUpPos();
            vrLocScript.BlockHeleper.Pr_TimeInStayPos = GetTimeStayInAir();
            vrLocScript.BlockHeleper.Pr_TimeToDownPos = GetTimeLandPos();
            vrLocScript.BlockHeleper.Pr_MaxArmXPos = vrLocDifficulty.BLOCK_COLLIDER_MAX_X_POS;
            vrLocScript.BlockHeleper.Pr_MinArmXPos = vrLocDifficulty.BLOCK_COLLIDER_MIN_X_POS;
            vrLocScript.BlockHeleper.Pr_ActivateLeftArm = GetLeftArmActivateValue(vrLocDifficulty);
            vrLocScript.BlockHeleper.Pr_ActiviateRightArm = GetRightArmActivateValue(vrLocDifficulty);
            // The arm offset range is the gap between the difficulty's maximum and minimum arm x
            // positions.
            float vrLocMaxTransponseValue = vrLocScript.BlockHeleper.Pr_MaxArmXPos - vrLocScript.BlockHeleper.Pr_MinArmXPos;
            vrLocScript.BlockHeleper.Pr_LeftArmTransponseXValue = GetLeftArmTransponseXValue(vrLocDifficulty, vrLocMaxTransponseValue);
            vrLocScript.BlockHeleper.Pr_RightArmTransponseXValue = GetRightArmTransponseXValue(vrLocDifficulty, vrLocMaxTransponseValue);
            vrLocScript.BlockHeleper.StartBlockSequence(vrpDebug);
        }
    }

    protected virtual float GetLeftArmTransponseXValue(GameRulesMatchDifficultyValues vrpDifficulty, float vrpMaxTransponseValue) {
        // Each call draws a fresh offset between 0 and the full range.
        return Random.Range(0f, vrpMaxTransponseValue);
    }
    protected virtual float GetRightArmTransponseXValue(GameRulesMatchDifficultyValues vrpDifficulty, float vrpMaxTransponseValue) {
        // The right arm uses the same distribution with its own draw.
        return GetLeftArmTransponseXValue(vrpDifficulty, vrpMaxTransponseValue);
    }


    protected virtual bool GetLeftArmActivateValue(GameRulesMatchDifficultyValues vrpDifficulty) {
        // Both arms are always active in this base class; subclasses can override either value.
        return true;
    }
    protected virtual bool GetRightArmActivateValue(GameRulesMatchDifficultyValues vrpDifficulty) {
        return true;
    }

    void SetGlowAreaForPlayer(PlayerScript vrpPlayer) {
        vrpPlayer.GlowArea.SetActive(true);
    }

    void OnEventTeamScoredPoint(int vrpCurrentPoints, GameRulesPoints vrpSender) {
        // A point for any team clears this team's block.
        ClearBlock(null);
    }

    void DisableGlowAreaForPlayer(PlayerScript vrpPlayer) {
        vrpPlayer.GlowArea.SetActive(false);
    }

    #endregion
}
