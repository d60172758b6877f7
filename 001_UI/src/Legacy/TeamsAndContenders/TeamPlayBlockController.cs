/*
 * Runs one team's block. It turns on touch areas that follow the contenders picked to block, and
 * on a held touch starts the jump-and-arms sequence for the supposed group or the imitated group.
 * OnInit must set the team before any handler runs, because every handler compares against Team.
 * Block-set events enable the areas; block-cleared, point-scored and first-touch pass events
 * disable them and drop the glow. In multiplayer a touch is only sent as a TCP request, and the
 * block starts when a request event with this team's id arrives; otherwise it starts at once. Jump
 * timings come from the saved game's difficulty and the team's block strength.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Development.Logging;
using Match.InGameEvents;
using Rules;
using TeamsAndContenders.Single;
using Touches;
using UnityEngine;
using ClientNetworkLayer.Logic;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class TeamPlayBlockController : CoreBehaviour
    {

        [CoreInject]
        protected GameRules GameRules;
        [CoreInject]
        protected OutgoingClientRequestsQueue OutgoingClientRequestsQueue;

        private bool _supposedBlock = true;

       
        /// <summary>
        /// Touch areas assigned in the inspector. When enabled, area i follows
        /// ContendersInBlock[i]. Null entries are skipped, and a null array turns init and enabling
        /// into no-ops.
        /// </summary>
        public TouchUserInfo[] TouchUserInfos;
        /// <summary>
        /// Both subscribing and unsubscribing read this flag, so changing it between OnInit and
        /// BeforeDispose leaves the two unmatched.
        /// </summary>
        [SerializeField] private bool _isMultiplayer = false;
       
        public TeamScript Team { get; private set; }
        /// <summary>
        /// Holds every block contender, supposed first and then imitated. This order decides which
        /// touch area follows whom. It stays null until SetContendersInBlock or ClearBlock first
        /// runs.
        /// </summary>
        public List<ContenderScript> ContendersInBlock { get; private set; }
        public List<ContenderScript> ContendersInBlockSupposed { get; private set; }
        /// <summary>
        /// Network echo of a touch. Only requests carrying this team's id start a block, and the
        /// int block type is cast back to BlockType.
        /// </summary>
        private void OnTeamPlayBlockControllerTouchRequestEvent(object sender, EventArgs arg)
        {
            TeamPlayBlockControllerTouchRequestEvent ev = arg as TeamPlayBlockControllerTouchRequestEvent;
            if (ev.TeamId == Team.TeamId)
            {
                OnEventTouchUserInfoAction((BlockType)ev.BlockType);
            }
        }

        public List<ContenderScript> ContendersInBlockImitated { get; private set; }

        /// <summary>
        /// Team is assigned before OnInited and before the subscriptions, so no handler can run
        /// with Team unset.
        /// </summary>
        public void OnInit(TeamScript team)
        {
            this.Team = team;
            OnInited();

            CoreGameEventsManager.Subscribe<TeamBlockSetEvent>(OnTeamBlockSetEvent);
            CoreGameEventsManager.Subscribe<TeamBlockClearedEvent>(OnTeamBlockClearedEvent);
            CoreGameEventsManager.Subscribe<TeamScoredPointEvent>(OnTeamScoredPointEvent);
            CoreGameEventsManager.Subscribe<ContenderTouchBallEvent>(OnContenderTouchedBallEvent);
            if (_isMultiplayer)
            {
                CoreGameEventsManager.Subscribe<TeamPlayBlockControllerTouchRequestEvent>(OnTeamPlayBlockControllerTouchRequestEvent);
            }
        }


        /// <summary>
        /// Removes the same handlers OnInit added, including the multiplayer one under the same
        /// flag.
        /// </summary>
        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            CoreGameEventsManager.Unsubscribe<TeamBlockSetEvent>(OnTeamBlockSetEvent);
            CoreGameEventsManager.Unsubscribe<TeamBlockClearedEvent>(OnTeamBlockClearedEvent);
            CoreGameEventsManager.Unsubscribe<TeamScoredPointEvent>(OnTeamScoredPointEvent);
            CoreGameEventsManager.Unsubscribe<ContenderTouchBallEvent>(OnContenderTouchedBallEvent);
            if (_isMultiplayer)
            {
                CoreGameEventsManager.Unsubscribe<TeamPlayBlockControllerTouchRequestEvent>(OnTeamPlayBlockControllerTouchRequestEvent);
            }
        }
        /// <summary>
        /// Only the controller whose team matches the event's controller enables its areas, which
        /// also rebuilds the block lists from the team's current positions.
        /// </summary>
        private void OnTeamBlockSetEvent(object sender, EventArgs arg)
        {
            TeamBlockSetEvent ev = arg as TeamBlockSetEvent;
            if (ev.Controller.Team == Team)
            {
                SetBlockCollidersEnabled(true);
            }
        }

        private void OnTeamBlockClearedEvent(object sender, EventArgs arg)
        {
            TeamBlockClearedEvent ev = arg as TeamBlockClearedEvent;
            ClearBlock(ev.Controller.Team);
        }
        /// <summary>
        /// Passing null clears the block for every controller, whatever team scored.
        /// </summary>
        private void OnTeamScoredPointEvent(object sender, EventArgs arg)
        {
            ClearBlock(null);
        }
        /// <summary>
        /// A pass counted as the team's first touch (TeamTouchCount 0 or 1) clears blocks on every
        /// controller, since null passes ClearBlock's team filter.
        /// </summary>
        private void OnContenderTouchedBallEvent(object sender, EventArgs arg)
        {
            ContenderTouchBallEvent ev = arg as ContenderTouchBallEvent;
            if (ev.TouchBallInfo != null && ev.TouchBallInfo.TeamTouchCount <= 1 && ev.TouchBallInfo.TouchType == TouchType.Pass)
            {
                ClearBlock(null);
            }
        }

        /// <summary>
        /// A null team means any team; any other team that isn't ours returns without changes.
        /// </summary>
        protected void ClearBlock(TeamScript team)
        {
            if (team == this.Team || team == null)
            {
                // Disabling still calls SetContendersInBlock, which rebuilds the lists and turns
                // glow on for the new block contenders. That glow is removed by the loop below.
                SetBlockCollidersEnabled(false);
            }
            else
            {
                return;
            }

            // Must come after the collider call, or the glow switched on while rebuilding the
            // lists would stay visible.
            foreach (var contender in Team.Contenders)
            {
                DisableGlowAreaForPlayer(contender);
            }

            // Leaves all three lists empty rather than null, so InvokeBlockIfCan returns early
            // until the next block is set.
            ContendersInBlock = new List<ContenderScript>(3);
            ContendersInBlockSupposed = new List<ContenderScript>(3);
            ContendersInBlockImitated = new List<ContenderScript>(3);
        }

        /// <summary>
        /// Hooks every non-null touch area and starts it disabled, so no touch counts before a
        /// block is set. Subclasses may extend this.
        /// </summary>
        protected virtual void OnInited()
        {
            if (TouchUserInfos == null)
            {
                return;
            }

            foreach (var info in TouchUserInfos)
            {
                if (info != null)
                {
                    info.TouchEvent += OnEventTouchUserInfo;
                    info.SetTouchEnable(false);
                }
            }
        }
        /// <summary>
        /// Lists are rebuilt on both enable and disable. With 3 areas and 2 block contenders, area
        /// 2 is enabled but follows nothing. Disabling makes each area drop its target.
        /// </summary>
        private void SetBlockCollidersEnabled(bool enable)
        {
            if (TouchUserInfos == null)
            {
                return;
            }

            SetContendersInBlock();

            for (int i = 0; i < TouchUserInfos.Length; i++)
            {
                TouchUserInfo info = TouchUserInfos[i];

                if (info == null)
                {
                    continue;
                }

                info.SetTouchEnable(enable);

                if (enable)
                {
                    if (ContendersInBlock != null && ContendersInBlock.Count > i)
                    {
                        info.FollowTarget(ContendersInBlock[i].gameObject, ContendersInBlock[i].BlockType);
                    }
                }
                else
                {
                    info.UnfollowAnyTarget();
                }
            }
        }

        /// <summary>
        /// Reacts only while the game is playing and only to a Stationary phase. The block type is
        /// whatever the touched area is following.
        /// </summary>
        private void OnEventTouchUserInfo(TouchUserInfo info, TouchPhase phase)
        {
            CoreLogger.Log(this, "OnEventTouchUserInfo", LogLevel.CheatingError);
            if (!GameRules.IsGamePlaying) return;
            if (phase == TouchPhase.Stationary)
            {
                var blockType = info.FollowedType;

                if (_isMultiplayer)
                {
                    // In multiplayer, a touch on the other team's area does nothing.
                    if (Team.IsOurTeam)
                    {
                        // Sends the block type as an int together with the team id. The block
                        // itself starts in OnTeamPlayBlockControllerTouchRequestEvent.
                        OutgoingClientRequestsQueue.EnqueueTcp(new NetworkRequest(
                            (byte) 11,
                            ZeroFormatterSerializer.Serialize(new TeamPlayBlockControllerTouchRequest(((int) blockType), Team.TeamId))));
                    }
                   
                }
                else
                {
                    OnEventTouchUserInfoAction(blockType);
                }

            }
        }

        private void OnEventTouchUserInfoAction(BlockType blockType)
        {
            InvokeBlockIfCan(blockType);
        }

        /// <summary>
        /// Replaces only ContendersInBlock. The supposed and imitated lists keep their previous
        /// contents, and InvokeBlockIfCan takes its blockers from those lists.
        /// </summary>
        public void SetDebugPlayersInBlock(List<ContenderScript> contendersInBlock)
        {
            this.ContendersInBlock = contendersInBlock;
        }

        /// <summary>
        /// Rebuilds the three lists from the team's block positions. For example, PositionBlock
        /// [A,B] and PositionBlockImitated [C] give ContendersInBlock [A,B,C], Supposed [A,B] and
        /// Imitated [C]. A contender listed in both is added twice. Each added contender gets its
        /// glow turned on.
        /// </summary>
        protected void SetContendersInBlock()
        {
            //Disable glow effects
            if (ContendersInBlock != null && ContendersInBlock.Count > 0)
            {
                foreach (var contender in ContendersInBlock)
                {
                    DisableGlowAreaForPlayer(contender);
                }
            }

            ContendersInBlock = new List<ContenderScript>(3);
            ContendersInBlockSupposed = new List<ContenderScript>(3);
            ContendersInBlockImitated = new List<ContenderScript>(3);

            if (Team.Positions.PositionBlock != null && Team.Positions.PositionBlock.ContendersInBlock != null && Team.Positions.PositionBlock.ContendersInBlock.Count > 0)
            {
                foreach (var contender in Team.Positions.PositionBlock.ContendersInBlock)
                {
                    ContendersInBlock.Add(contender);
                    ContendersInBlockSupposed.Add(contender);

                    SetGlowAreaForPlayer(contender);
                }
            }

            if (Team.Positions.PositionBlockImitated != null && Team.Positions.PositionBlockImitated.ContendersInBlock != null && Team.Positions.PositionBlockImitated.ContendersInBlock.Count > 0)
            {
                foreach (var contender in Team.Positions.PositionBlockImitated.ContendersInBlock)
                {
                    ContendersInBlock.Add(contender);
                    ContendersInBlockImitated.Add(contender);

                    SetGlowAreaForPlayer(contender);
                }
            }
        }
        /// <summary>
        /// Rise time is 0.08 on every difficulty.
        /// </summary>
        protected float TimeToUpPos
        {
            get
            {
                switch (GameRules.SavedGame.Value.GameRulesInfo.DifficultyLevel)
                {
                    case DifficultyLevel.EASY:
                        return 0.08f;
                    case DifficultyLevel.NORMAL:
                        return 0.08f;
                    case DifficultyLevel.HARD:
                    default:
                        return 0.08f;
                }
            }
        }
        /// <summary>
        /// Block strength minus 1, floored at 0, adds 0.02 each to a base of 0.3 (EASY), 0.2
        /// (NORMAL) or 0.1 (HARD and others). Block 6 on NORMAL gives 0.2 + 5 * 0.02 = 0.3. Block 0
        /// or 1 gives the base alone.
        /// </summary>
        protected float GetTimeStayInAir()
        {
            var log = Team.TeamStrengthValues.Values.Block;
            log = Mathf.Max(0, log - 1);

            switch (GameRules.SavedGame.Value.GameRulesInfo.DifficultyLevel)
            {
                case DifficultyLevel.EASY:
                    return (0.3f + log * 0.02f);
                case DifficultyLevel.NORMAL:
                    return (0.2f + log * 0.02f);
                case DifficultyLevel.HARD:
                default:
                    return (0.1f + log * 0.02f);
            }
        }

        /// <summary>
        /// Landing time is 0.2 on EASY and HARD and 0.4 on NORMAL.
        /// </summary>
        protected float TimeLandPos
        {
            get
            {
                switch (GameRules.SavedGame.Value.GameRulesInfo.DifficultyLevel)
                {
                    case DifficultyLevel.EASY:
                        return (0.2f);
                    case DifficultyLevel.NORMAL:
                        return (0.4f);
                    case DifficultyLevel.HARD:
                    default:
                        return (0.2f);
                }
            }
        }

        /// <summary>
        /// The early return checks the combined list, not the group chosen below. Any block type
        /// other than Supposed uses the imitated list. Debug runs skip the TeamStartedBlockEvent.
        /// </summary>
        public void InvokeBlockIfCan(BlockType blockType, bool debug = false)
        {
            if (ContendersInBlock == null || ContendersInBlock.Count == 0)
                return;

            if (!debug)
            {
                this.Publish(new TeamStartedBlockEvent(Team.TeamId, this));
            }

            var blockingContenders = (blockType == BlockType.Supposed) ?
                ContendersInBlockSupposed : ContendersInBlockImitated;
            foreach (var contender in blockingContenders)
            {
                // Null contenders and those that can't move are skipped, so fewer contenders than
                // listed may jump.
                if (contender == null || contender.Movement.CantMove) continue;
                contender.BlockHelper.TimeToUpPosition = TimeToUpPos;
                contender.BlockHelper.TimeInStayPosition = GetTimeStayInAir();
                contender.BlockHelper.TimeToDownPosition = TimeLandPos;

                // The 0.15 to 0.35 range leaves a maximum arm offset of 0.2, so each arm gets a
                // random offset from 0 to 0.2.
                contender.BlockHelper.MaxArmXPosition = 0.35f; //up pos
                contender.BlockHelper.MinArmXPosition = 0.15f; //stand in idle
                // The current difficulty values are passed in for overrides; the base versions
                // ignore them.
                contender.BlockHelper.ActiveLeftArm = GetLeftArmActivateValue(GameRules.GetValuesForCurrentDifficulty());
                contender.BlockHelper.ActiveRightArm = GetRightArmActivateValue(GameRules.GetValuesForCurrentDifficulty());
                var maxBlockingValueForBlock = contender.BlockHelper.MaxArmXPosition - contender.BlockHelper.MinArmXPosition;
                contender.BlockHelper.LeftArmTransponseXValue = GetLeftArmTransponseXValue(maxBlockingValueForBlock);
                contender.BlockHelper.RightArmTransponseXValue = GetRightArmTransponseXValue(maxBlockingValueForBlock);

                contender.BlockHelper.StartBlockSequence(debug);
            }
        }

        protected virtual float GetLeftArmTransponseXValue(float maxTransponseValue)
        {
            return CollectionsExtension.Random.Range(0f, maxTransponseValue);
        }

        /// <summary>
        /// The right arm calls the left arm's method, so overriding only the left one changes both.
        /// Each call makes its own random draw, so the two arms usually differ.
        /// </summary>
        protected virtual float GetRightArmTransponseXValue(float maxTransponseValue)
        {
            return GetLeftArmTransponseXValue(maxTransponseValue);
        }

        /// <summary>
        /// For most teams true, but the top ones can sometimes inactivate one of arms.
        /// </summary>
        protected virtual bool GetLeftArmActivateValue(DifficultyLevel level)
        {
            return true;
        }

        /// <summary>
        /// For most teams true, but the top ones can sometimes inactivate one of arms.
        /// </summary>
        protected virtual bool GetRightArmActivateValue(DifficultyLevel difficulty)
        {
            return true;
        }

        private void SetGlowAreaForPlayer(ContenderScript contender)
        {
            contender.GlowArea.SetActive(true);
        }

        private void DisableGlowAreaForPlayer(ContenderScript contender)
        {
            contender.GlowArea.SetActive(false);
        }
    }
}
