/*
 * Keeps one team's substitution state and carries the substitutions out on the court. Pending
 * swaps are collected in ChangeInfo.PlayersToChanges by AddPlayersToChange, and completed swaps
 * are kept in ChangeInfo.PlayersAfterChanges; the availability checks and the per-contender UI
 * data are derived from both lists and from a projected lineup. DoChanges starts a chain of steps
 * driven by movement callbacks. Outgoing players walk to the bullpen, then ChangePlayers swaps
 * them into the lineup slots, then everyone walks to formation positions, and finally
 * OnAfterChanges moves pending entries into history and updates the remaining change count. At the
 * end of a set, the history is reset and the starting lineup is restored.
 */
using Core;
using Core.Attributes;
using Match.InGameEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using ClientNetworkLayer.Logic;
using Development.Logging;
using TeamsAndContenders;
using TeamsAndContenders.Single;
using Rules;
using Saveable;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    /// <summary>
    /// This class is handling the team players change
    /// Contains all the data we need to commit change (to real gameplay or to change for)
    /// </summary>
    public class TeamChangeController : CoreBehaviour, IDisposable
    {
        /// <summary>
        /// The const value of position x for bullpen position. (Y and Z are changing from reserve contender positions
        /// </summary>
        private const float BULLPEN_POSITION_X = 10.3f;

        /// <summary>
        /// Team that this change controller belongs to
        /// </summary>
        public TeamScript Team { get; private set; }

        /// <summary>
        /// This is the data that is save for use to retrived game
        /// </summary>
        public TeamChangeControllerInfo ChangeInfo;

        /// <summary>
        /// Gives access to the saved game, point rules, shared change counters and the global game
        /// state used throughout the class.
        /// </summary>
        [CoreInject] private GameRules _gameRules;
        [CoreInject] private OutgoingClientRequestsQueue _outgoingClientRequestsQueue;
        
        /// <summary>
        /// Count of the contenders which got to the target point in one change
        /// </summary>
        private int _contendersGotToTargetPoint;
        
        /// <summary>
        /// Count of the contenders which should get to the target point in one change (should not count inactive contenders!)
        /// </summary>
        private int _contendersCountToTargetPoint;
        
        /// <summary>
        /// Set when a set ends while changes are still pending. While it is set, OnAfterChanges
        /// neither charges changes nor records them in history. It stays set only when the match is
        /// ending, because SetStartingChanges otherwise clears it right after; DoChanges and
        /// OnAfterChanges also clear it.
        /// </summary>
        private bool _setFinished;
        
        /// <summary>
        /// Must run before any other method, since every other member reads Team and ChangeInfo.
        /// </summary>
        public void OnInit(TeamScript team)
        {
            Team = team;
            // Every other method reads and edits the pending and completed change lists through
            // this reference.
            ChangeInfo = team.TeamInfo.ChangesInfo;
            // History is seeded with the starting libero swap only before the match starts; once
            // the match has started, the lists already held in ChangesInfo are kept as they are.
            if (!_gameRules.SavedGame.Value.MatchStarted)
            {
                SetStartingChanges(false);
            }
        }
        
        /// <summary>
        /// Returns new list of PositionInMatch of automatic change. The list can be empty if there are no changes. Never returns null
        /// </summary>
        public List<PositionInMatch> GetAutomaticChangesPositions()
        {
            var startPosition = Team.Positions.PositionInfo.CurrentPosition;
            var changePositions = new List<PositionInMatch>();
            
            // Pos1/Pos4, Pos2/Pos5 and Pos3/Pos6 produce the same pairs. Any other value hits no
            // case, so the list stays empty.
            switch (startPosition) 
            {
                case TeamPosition.Pos1:
                    changePositions.Add(PositionInMatch.FC); //BC -> FC
                    changePositions.Add(PositionInMatch.BC); //FC -> BC
                    break;
                case TeamPosition.Pos2:
                    changePositions.Add(PositionInMatch.BR); //FL -> BR
                    changePositions.Add(PositionInMatch.FL); //BR -> FL
                    break;
                case TeamPosition.Pos3:
                    changePositions.Add(PositionInMatch.FR); //BL -> FR
                    changePositions.Add(PositionInMatch.BL); //FR -> BL
                    break;
                case TeamPosition.Pos4:
                    changePositions.Add(PositionInMatch.FC); //BC -> FC
                    changePositions.Add(PositionInMatch.BC); //FC -> BC
                    break;
                case TeamPosition.Pos5:
                    changePositions.Add(PositionInMatch.FL); //BR -> FL
                    changePositions.Add(PositionInMatch.BR); //FL -> BR
                    break;
                case TeamPosition.Pos6:
                    changePositions.Add(PositionInMatch.FR); //BL -> FR
                    changePositions.Add(PositionInMatch.BL); //FR -> BL
                    break;
            }
            
            return changePositions;
        }
        
        /// <summary>
        /// Builds one entry per contender in Team.Contenders for the change UI. Each entry gives
        /// the contender's waiting state, whether a reverse change applies, the partners it may
        /// swap with or why it may not, and the position it will show.
        /// </summary>
        public List<ContenderChangeDataInfo> GetPlayersChangesDataInfo()
        {
            var dataInfo = new List<ContenderChangeDataInfo>();
            var contenders = Team.Contenders;
            
            // Projects the lineup as if all pending changes were already applied; every
            // availability check below is judged against this projection.
            var changedTeam = new TeamChangeAfterForthComingChanges(Team, ChangeInfo.PlayersToChanges);
            
            foreach (var contender in contenders)
            {
                var contenderData = new ContenderChangeDataInfo
                {
                    ContenderId = contender.ContenderInfo.Id
                };

                // Computed once per contender and reused in the nested loop to decide which side
                // of each pair is the outgoing one.
                var playerIsCurrentlyPlaying = CheckIfPlayerIsCurrentlyPlaying(contenderData.ContenderId);
                
                if (IsPlayerWaitingForChange(contenderData.ContenderId))
                {
                    contenderData.IsWaitingForChange = true;
                }
                
                // A contender is tied to a single partner when its history count is odd (it is out
                // of its original slot) or when it already has a pending change.
                contenderData.HasReverseChange = HasWaitingReversChange(contenderData.ContenderId) || contenderData.IsWaitingForChange;

                if (contenderData.HasReverseChange)
                {
                    TeamChangeContenderInfo change = null;
                    if (contenderData.IsWaitingForChange)
                    {
                        // Arguments are passed as (out, in), so the mirrored IsCancelChange test
                        // inside CheckIfChangeIsAvailable matches this pending entry and reports
                        // OK. Choosing the partner again then cancels the swap.
                        change = FindReverseChangePlayerWaiting(contenderData.ContenderId);
                        if (change != null)
                        {
                            contenderData.ChangeCancelReason = CheckIfChangeIsAvailable(change.PlayerOutId, change.PlayerInId, changedTeam);
                            if (contenderData.ChangeCancelReason == ChangeCancelReason.OK)
                            {
                                // The partner is whichever side of the change is not this
                                // contender, whether it appears as PlayerIn or PlayerOut.
                                var contenderInId = change.PlayerInId == contenderData.ContenderId ? change.PlayerOutId : change.PlayerInId;
                                
                                contenderData.PossibleChangesWithContenderId.Add(contenderInId);
                            }
                        }
                    }
                    else
                    {
                        // The history entry is passed as (in, out), so IsReverseChange matches it,
                        // and the swap-back is allowed unless the pair has already swapped back.
                        change = FindReverseChangePlayer(contenderData.ContenderId);
                        if (change != null)
                        {
                            contenderData.ChangeCancelReason = CheckIfChangeIsAvailable(change.PlayerInId, change.PlayerOutId, changedTeam);
                            if (contenderData.ChangeCancelReason == ChangeCancelReason.OK)
                            {
                                var contenderInId = change.PlayerInId == contenderData.ContenderId ? change.PlayerOutId : change.PlayerInId;
                                contenderData.PossibleChangesWithContenderId.Add(contenderInId);
                            }
                        }
                    }
                }
                else
                {
                    // Remembers why no partner fits. A two-libero reason overwrites any earlier
                    // value, and of the two libero reasons the later one found wins. LiberoInFront
                    // is kept only if nothing else was recorded.
                    var bestCanceledReason = ChangeCancelReason.OK;
                    foreach (var contenderNested in contenders)
                    {
                        if(contenderNested == contender)
                            continue;
                        
                        var contenderIdNested = contenderNested.ContenderInfo.Id;
                        // Two bench players can never swap with each other, so a pair is tested
                        // only when at least one side is on court.
                        var checkPlayerIdNested = playerIsCurrentlyPlaying || CheckIfPlayerIsCurrentlyPlaying(contenderIdNested);//one of two is playing
                        if (!checkPlayerIdNested)
                            continue;

                        // The contender on court is always treated as the outgoing side. If both
                        // are on court, the outer contender is the outgoing one.
                        var fromId = playerIsCurrentlyPlaying ? contenderData.ContenderId : contenderIdNested;
                        var toId = playerIsCurrentlyPlaying ? contenderIdNested : contenderData.ContenderId;

                        var availableChange = CheckIfChangeIsAvailable(fromId, toId, changedTeam);
                        
                        if (availableChange == ChangeCancelReason.OK)
                        {
                            contenderData.ChangeCancelReason = availableChange;
                            
                            contenderData.PossibleChangesWithContenderId.Add(contenderIdNested);
                        }
                        else if (availableChange == ChangeCancelReason.ReverseChangeTwoLiberoOnField)
                        {
                            bestCanceledReason = availableChange;
                        }
                        else if (availableChange == ChangeCancelReason.TwoLiberoOnField)
                        {
                            bestCanceledReason = availableChange;
                        }
                        
                        else if (availableChange == ChangeCancelReason.LiberoInFront && bestCanceledReason == ChangeCancelReason.OK)
                        {
                            bestCanceledReason = availableChange;
                        }
                    }

                    // The remembered reason is reported only when no partner was found at all.
                    // With at least one valid partner the reason stays OK.
                    if (contenderData.PossibleChangesWithContenderId.Count == 0 && bestCanceledReason != ChangeCancelReason.OK)
                    {
                        contenderData.ChangeCancelReason = bestCanceledReason;
                    }
                }

                // Whether the contender will be on court is judged from the projected lineup, not
                // from the current one.
                var contenderIsPlaying = changedTeam.PlayingContenders.Find(c => c.ContenderInfo.Id == contenderData.ContenderId) != null;
                contenderData.CurrentPosition = GetPlayerPositionInMatch(contenderData.ContenderId, contender, contenderIsPlaying);
                
                dataInfo.Add(contenderData);
            }

            return dataInfo;
        }

        public static PositionInMatch CreatePositionFromStartingPosition(ContenderStartingPosition startingPosition)
        {
            // Court spots map one to one, while bench spots shift down by one: BD becomes R1, R1
            // becomes R2, and so on up to R5 becoming R6. Any unlisted value also becomes R6.
            switch (startingPosition)
            {
                case ContenderStartingPosition.FL:
                    return PositionInMatch.FL;
                case ContenderStartingPosition.FC:
                    return PositionInMatch.FC;
                case ContenderStartingPosition.FR:
                    return PositionInMatch.FR;
                case ContenderStartingPosition.BR:
                    return PositionInMatch.BR;
                case ContenderStartingPosition.BC:
                    return PositionInMatch.BC;
                case ContenderStartingPosition.BL:
                    return PositionInMatch.BL;
                case ContenderStartingPosition.BD:
                    return PositionInMatch.R1;
                case ContenderStartingPosition.R1:
                    return PositionInMatch.R2;
                case ContenderStartingPosition.R2:
                    return PositionInMatch.R3;
                case ContenderStartingPosition.R3:
                    return PositionInMatch.R4;
                case ContenderStartingPosition.R4:
                    return PositionInMatch.R5;
                case ContenderStartingPosition.R5:
                    return PositionInMatch.R6;
                default:
                    return PositionInMatch.R6;
            }
        }
        
        /// <summary>
        /// Picks the position shown for a contender. The latest pending change involving it takes
        /// priority, then the latest completed change, then its live slot or its starting spot.
        /// </summary>
        private PositionInMatch GetPlayerPositionInMatch(int contenderId, ContenderScript contender, bool willBeOnField)
        {
            var currentPositionSet = Team.Positions.CurrentPositionSet;
            var normalPosition = CreatePositionFromStartingPosition(contender.ContenderInfo.StartingPosition);
            var playerIsCurrentlyPlaying = CheckIfPlayerIsCurrentlyPlaying(contenderId);
            
            // FindLast takes the latest pending change for this contender, so when a contender
            // appears in several pending changes the newest one decides.
            var firstChange = ChangeInfo.PlayersToChanges.FindLast(c => c.PlayerInId == contenderId || c.PlayerOutId == contenderId);
            
            if (firstChange != null)
            {
                var playerChangeWithId = firstChange.PlayerInId == contenderId ? firstChange.PlayerOutId : firstChange.PlayerInId;

                // A player leaving the court takes the bench spot of the partner coming in. If
                // that partner started on court, the player is shown at its own starting spot
                // instead.
                if (playerIsCurrentlyPlaying && !willBeOnField)
                {
                   var position = CreatePositionFromStartingPosition(Team.GetContenderById(playerChangeWithId).ContenderInfo.StartingPosition);
                    
                   if (position.IsMatchPositionOnFiled())
                   {
                       return normalPosition;
                   }
                   
                   return position;
                }
  
                // In every other pending case, the contender is shown at the live slot its partner
                // currently holds.
                var indexOfPlayerChangeWith = Team.FindIndexOfPlayer(Team.GetContenderById(playerChangeWithId));
                return currentPositionSet.GetPositionInMatchForPlayingPlayerIndex(indexOfPlayerChangeWith);
            }
            
            var secondChange = ChangeInfo.PlayersAfterChanges.FindLast(c => c.PlayerInId == contenderId || c.PlayerOutId == contenderId);
            
            if (secondChange != null)
            {
                var playerChangeWithId = secondChange.PlayerInId == contenderId ? secondChange.PlayerOutId : secondChange.PlayerInId;

                // A player brought on by an earlier change shows its live slot. A starter now on
                // the bench shows the bench spot of the player who replaced it.
                if (playerIsCurrentlyPlaying)
                {
                    var index = Team.FindIndexOfPlayer(contender);
                    return currentPositionSet.GetPositionInMatchForPlayingPlayerIndex(index);
                }
                
                if (normalPosition.IsMatchPositionOnFiled())
                {
                    return CreatePositionFromStartingPosition(Team.GetContenderById(playerChangeWithId).ContenderInfo.StartingPosition);
                }
                
                return normalPosition;
            }
            
            if (playerIsCurrentlyPlaying)
            {
                var index = Team.FindIndexOfPlayer(contender);
                return currentPositionSet.GetPositionInMatchForPlayingPlayerIndex(index);
            }
            
            return normalPosition;
        }

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent))]
        private void OnTeamScoredSetEvent(object sender, EventArgs arg)
        {
            var eventData = arg as TeamScoredSetEvent;
            // The lineup is reset before the pending list is inspected. The pending list is
            // inspected before SetStartingChanges clears it.
            RevertAllChanges();
            
            if (ChangeInfo.PlayersToChanges.Count > 0)
            {
                _setFinished = true;
            }

            // When the match is over, the starting lineup is not restored and the lists are left
            // untouched.
            if(!eventData.Points.CheckMatchShouldEnd())
                SetStartingChanges(true);
        }
        
        /// <summary>
        /// Restores Team.Contenders[0..5] as the on-court lineup. Each one takes the exact spot,
        /// and any unfinished walk target, of whoever held that slot. Every other contender is
        /// hidden and marked as not having played.
        /// </summary>
        private void RevertAllChanges()
        {
            if (_gameRules.PointRules.CheckMatchShouldEnd())
            {
                return;
            }
            
            // Fixed at six entries, one per court slot.
            var currentPositions = new Vector3[6];
            var contendersMoving = new Vector3?[6];
            
            for (var i = 0; i < Team.CurrentlyPlayingPlayers.Length; i++)
            {
                currentPositions[i] = Team.CurrentlyPlayingPlayers[i].transform.position;
                contendersMoving[i] = null;
                var endPosition = Team.CurrentlyPlayingPlayers[i].Movement.EndPosition;

                if (endPosition.HasValue)
                {
                    // The player is moved to its destination at once, and the target is recorded
                    // so that the incoming occupant of the same slot can resume the same walk
                    // below.
                    Team.CurrentlyPlayingPlayers[i].Movement.TeleportToFinalPositionAndInvokeEvent();
                    contendersMoving[i] = endPosition.Value;
                }
            }

            for (var i = 0; i < Team.Contenders.Length; i++)
            {
                var contender = Team.Contenders[i];
                if (i < 6)
                {
                    contender.gameObject.SetActive(true);
                    Team.CurrentlyPlayingPlayers[i] = contender;
                    contender.transform.position = currentPositions[i];

                    if (contendersMoving[i].HasValue)
                    {
                        contender.Movement.MoveContenderToPosition(contendersMoving[i].Value, ContenderMovementType.Normal, false, false);
                    }

                    contender.Stats.SetWasPlaying(true);
                }
                else
                {
                    contender.Stats.SetWasPlaying(false);
                    contender.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Drops the first pending change involving the libero when the projection would put the
        /// libero in the front row, and reports whether it removed one. Only one change is removed
        /// per call.
        /// </summary>
        public bool RemoveIncorrectChanges()
        {
            var afterChanges = new TeamChangeAfterForthComingChanges(Team, ChangeInfo.PlayersToChanges);
            TeamChangeContenderInfo lastChangeInfo = null;
            var liberoWillBeOnField = afterChanges.LiberoWillBeOnField;
            if (liberoWillBeOnField != null)
            {
                if (afterChanges.FrontContenders.Contains(liberoWillBeOnField))
                {
                    foreach (var change in ChangeInfo.PlayersToChanges)
                    {
                        if (change.PlayerInId == liberoWillBeOnField.ContenderInfo.Id || change.PlayerOutId == liberoWillBeOnField.ContenderInfo.Id)
                        {
                            lastChangeInfo = change;
                            break;
                        }
                    }
                }
            }

            if (lastChangeInfo != null)
            {
                ChangeInfo.PlayersToChanges.Remove(lastChangeInfo);
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Returns true when a substitution sequence has started. The movement callbacks then
        /// finish it asynchronously and end in OnAfterChanges. With nothing pending, the team is
        /// marked ready immediately and false is returned.
        /// </summary>
        public bool DoChanges()
        {
            if (ChangeInfo.PlayersToChanges.Count != 0)
            {
                CoreLogger.Log(this, "DoChanges", LogLevel.EditorInfo);
                _gameRules.GameState = GameState.PlayerChange;
                this.Publish(new TeamChangedContenderStartedEvent(this));
                MovePlayersToBullpen();
                return true;
            }

            Team.TeamReadyForNextPlayAfterChange = true;
            this.Publish(new TeamReadyForNextPlayAfterChangeEvent(Team));
            _setFinished = false;
            return false;
        }

        /// <summary>
        /// Reads only the first pending change, so at least one change must be pending.
        /// </summary>
        public void GetPlayersNamesForSingleChange(out string contenderOutName, out string contenderInName)
        {
            var changeInfo = ChangeInfo.PlayersToChanges[0];
            var contenderCurrentlyPlaying = Team.GetContenderById(changeInfo.PlayerOutId);
            var contenderFromBullpen = Team.GetContenderById(changeInfo.PlayerInId);
                    
            contenderOutName = contenderCurrentlyPlaying.TextUi.DisplayText;
            contenderInName = contenderFromBullpen.TextUi.DisplayText;
        }
        
        public TeamChangeContenderInfo CheckAndPrepareAutomaticChange()
        {
            // Stores the result in ChangeInfo.AutomaticChange as well as returning it. The result
            // may be null.
            return ChangeInfo.AutomaticChange = GetAutomaticChange();
        }
        
        private TeamChangeContenderInfo GetAutomaticChange()
        {
            // No automatic change is made when the set is ending, or when the same team scored
            // both the last point and the one before it, meaning there was no side-out.
            if (_gameRules.PointRules.CheckSetShouldEnd() ||
                _gameRules.PointRules.PointsInfo.LastScoredPointTeamId == _gameRules.PointRules.PointsInfo.TeamScoredPointBeforeCurrent)
            {
                return null;
            }
            
            // This team counts as up here only if it scored the last point.
            var thisTeamIsTeamUp = _gameRules.PointRules.PointsInfo.LastScoredPointTeamId == Team.TeamId;
            return TeamAutomaticChangeController.PrepareAutomaticChange(Team, this, thisTeamIsTeamUp);
        }

        /// <summary>
        /// Finds the first pending libero change that undoes a completed one. It then deletes that
        /// pending change together with the first similar history entry, so a libero going out and
        /// coming back leaves no trace in history.
        /// </summary>
        private void RemoveLiberoChanges()
        {
            TeamChangeContenderInfo lastChangeInfo = null;
            foreach (var change in ChangeInfo.PlayersToChanges)
            {
                if (!change.LiberoChange)
                {
                    continue;
                }

                if (IsReverseChange(change.PlayerOutId, change.PlayerInId))
                {
                    lastChangeInfo = change;
                    break;
                }
            }

            if (lastChangeInfo != null)
            {
                foreach (var change in ChangeInfo.PlayersAfterChanges)
                {
                    // Both removals happen in the same step, and the method returns at once, so
                    // the loop never continues over the modified list.
                    if (change.IsSimilarChange(lastChangeInfo))
                    {
                        ChangeInfo.PlayersAfterChanges.Remove(change);
                        ChangeInfo.PlayersToChanges.Remove(lastChangeInfo);
                        return;
                    }
                }
            }
        }

        private void OnAfterChanges()
        {
            CoreLogger.Log(this, "On after changes", LogLevel.EditorInfo);
            
            // Must run while PlayersToChanges still holds the swaps just played, before the lists
            // are modified below.
            if (!_setFinished)
            {
                UpdateChangeCount();
            }

            // Runs before AddRange, so a libero swap-back that cancelled a history entry is not
            // itself appended to history.
            RemoveLiberoChanges();
            
            if (!_setFinished)
            {
                ChangeInfo.PlayersAfterChanges.AddRange(ChangeInfo.PlayersToChanges);
            }
            ReportHelper.ReportPlayerChanges(ChangeInfo);
            // Clearing happens after the report, so the report still sees the completed swaps.
            ChangeInfo.PlayersToChanges.Clear();
            this.Publish(new TeamAfterChangingEvent(this));
            Team.TeamReadyForNextPlayAfterChange = true;
            this.Publish(new TeamReadyForNextPlayAfterChangeEvent(Team));
            _setFinished = false;
        }

        /// <summary>
        /// Charges one unit per pending change against the team's remaining count. Any change with
        /// a libero on either side, any reverse of a completed change, and any automatic change is
        /// free. For example, 6 left with one new swap and one swap-back leaves 5.
        /// </summary>
        private void UpdateChangeCount()
        {
            var availableChanges = GetAvailableChanges();

            foreach (var change in ChangeInfo.PlayersToChanges)
            {
                var contenderOut = Team.GetContenderById(change.PlayerOutId);
                var contenderIn = Team.GetContenderById(change.PlayerInId);
                
                if(contenderIn.ContenderInfo.Info.Position == ContenderPositionName.LIBERO)
                    continue;

                if(contenderOut.ContenderInfo.Info.Position == ContenderPositionName.LIBERO && contenderIn.ContenderInfo.Info.Position != contenderOut.ContenderInfo.Info.Position)
                    continue;
                
                // The reverse test is (out, in) against history: a player leaving for the one it
                // earlier replaced is not charged.
                if (IsReverseChange(change.PlayerOutId, change.PlayerInId) || change.AutomaticChange) continue;
                availableChanges--;
            }
            
            // The result is written to the up or down counter, chosen the same way
            // GetAvailableChanges reads it.
            if (Team.IsTeamUp)
            {
                _gameRules.ContenderChanges.ChangesInfo.TeamUpChangesLeft = availableChanges;
            }
            else
            {
                _gameRules.ContenderChanges.ChangesInfo.TeamDownChangesLeft = availableChanges;
            }
        }
        
        public int GetAvailableChanges()
        {
            return Team.IsTeamUp ? _gameRules.ContenderChanges.ChangesInfo.TeamUpChangesLeft : _gameRules.ContenderChanges.ChangesInfo.TeamDownChangesLeft;
        }
        
        public int GetChangesCount()
        {
            return ChangeInfo.PlayersToChanges.Count;
        }

        private void ChangePlayers()
        {
            // Sorted with CompareChanges first, because when one contender appears in several
            // changes the order decides which slot index each substitute ends up in.
            ChangeInfo.PlayersToChanges.Sort((x, y) => x.CompareChanges(y));
            
            foreach (var change in ChangeInfo.PlayersToChanges)
            {
                var contenderToChange = Team.GetContenderById(change.PlayerOutId);
                var contenderFromBullpen = Team.GetContenderById(change.PlayerInId);
                
                // The slot is looked up before the outgoing player is replaced, so the substitute
                // inherits that exact index.
                int index = Team.FindIndexOfPlayer(contenderToChange);
                contenderToChange.Strength.IsMotivated = false;
                
                contenderToChange.gameObject.SetActive(false);
                contenderFromBullpen.gameObject.SetActive(true);
                contenderFromBullpen.Stats.SetWasPlaying(true);
                contenderFromBullpen.ContenderColliderActions.IgnoreAll = false;
                Team.CurrentlyPlayingPlayers[index] = contenderFromBullpen;
            }
            MovePlayersToRandomPositionOnStadium();
        }

        /// <summary>
        /// Sends the lineup to formation spots after a substitution. By default these are the
        /// receiving spots of the current position set. A team that won the last point gets serving
        /// spots instead: those of the current set if it also served last or has already rotated,
        /// otherwise those of the next rotation.
        /// </summary>
        private void MovePlayersToRandomPositionOnStadium()
        {
            var normalServePositions = Team.Positions.CurrentPositionSet.GetPositionsForTeamDefendServe();
            
            var pointRules = _gameRules.PointRules;
            if (pointRules.PointsInfo.LastScoredPointTeamId == Team.TeamId)
            {   
                if ((pointRules.PointsInfo.LastServingTeamId == Team.TeamId) || Team.Positions.PositionInfo.AlreadyChangedPositions)
                {
                    normalServePositions = Team.Positions.CurrentPositionSet.GetPositionForServingTeam();
                }
                else
                {
                    normalServePositions = Team.Positions.GetNextPosition().GetPositionForServingTeam();
                }
            }
            
            _contendersCountToTargetPoint = 0;
            _contendersGotToTargetPoint = 0;

            var activePlayers = new List<int>();
            
            // Counts only non-null slots among the first six. This count must equal the number of
            // arrival callbacks, or OnAfterChanges never runs.
            for (int i = 0; i < 6; i++)
            {
                if (Team.CurrentlyPlayingPlayers != null && Team.CurrentlyPlayingPlayers.Length - 1 >= i && Team.CurrentlyPlayingPlayers[i] != null)
                {
                    _contendersCountToTargetPoint++;
                    activePlayers.Add(i);
                }
            }
            
            for (int i = 0; i < activePlayers.Count; i++)
            {
                var contender = Team.CurrentlyPlayingPlayers[activePlayers[i]];
                contender.Movement.OnPlayerGotToPosition += OnContenderGotToStadiumPosition;
                // The i-th formation spot goes to the i-th non-empty slot, not to slot index i.
                contender.Movement.MoveContenderToPosition(normalServePositions[i], ContenderMovementType.ContenderChange, false, false);
            }
        }

        /// <summary>
        /// A reserve standing left of x = 10.1 is placed on the bullpen line at x = 10.3 with the
        /// same y and z; for example, (8, 0, -5) becomes (10.3, 0, -5). A reserve at or past 10.1
        /// keeps its own spot.
        /// </summary>
        private Vector3 GetBullpenPositionForContenderReserve(ContenderScript reserveContender)
        {
            if (reserveContender.transform.position.x < 10.1f)
                return new Vector3(BULLPEN_POSITION_X, reserveContender.transform.position.y, reserveContender.transform.position.z);
            return reserveContender.transform.position;
        }

        private void MovePlayersToBullpen()
        {
            _contendersGotToTargetPoint = 0;
            _contendersCountToTargetPoint = 0;
            // Only outgoing players that are active in the scene are walked and counted. The
            // incoming reserve is teleported onto the same bullpen spot so the two meet there.
            foreach (var change in ChangeInfo.PlayersToChanges)
            {
                var contenderToChange = Team.GetContenderById(change.PlayerOutId);
                var contenderFromBullpen = Team.GetContenderById(change.PlayerInId);

                if (contenderToChange.gameObject.activeInHierarchy)
                {
                    _contendersCountToTargetPoint++;
                    contenderToChange.Movement.OnPlayerGotToPosition += OnContenderGotToBullpenPosition;
                    var movePosition = GetBullpenPositionForContenderReserve(contenderFromBullpen);
                    contenderToChange.Movement.MoveContenderToPosition(movePosition, ContenderMovementType.ContenderChange, false, false);
                    contenderFromBullpen.transform.position = movePosition;
                }
            }
        }
        
        /// <summary>
        /// Each subscription fires once, so the handler unsubscribes itself. Arrivals are counted
        /// even when canceled is true. The last arrival resets the counter and finishes the
        /// sequence.
        /// </summary>
        private void OnContenderGotToStadiumPosition(ContenderScript contender, Vector3 position, bool canceled)
        {
            CoreLogger.Log(this, "OnContenderGotToStadiumPosition", LogLevel.EditorInfo);
            contender.Movement.OnPlayerGotToPosition -= OnContenderGotToStadiumPosition;
            _contendersGotToTargetPoint++;
            if (_contendersGotToTargetPoint == _contendersCountToTargetPoint)
            {
                _contendersGotToTargetPoint = 0;
                OnAfterChanges();
            }
        }
        
        /// <summary>
        /// Works like the stadium handler, but the last arrival in the bullpen triggers the actual
        /// lineup swap.
        /// </summary>
        private void OnContenderGotToBullpenPosition(ContenderScript contender, Vector3 position, bool canceled)
        {
            contender.Movement.OnPlayerGotToPosition -= OnContenderGotToBullpenPosition;
            _contendersGotToTargetPoint++;
            if (_contendersGotToTargetPoint == _contendersCountToTargetPoint)
            {
                _contendersGotToTargetPoint = 0;
                ChangePlayers();
            }
        }
        
        /// <summary>
        /// The array order is FL, BR, FC, FR, then BC or BD, then BL. Without changes, the BD
        /// player starts in slot 4 in place of the BC player. With changes, the BC player is placed
        /// in slot 4 and the recorded history is then applied by
        /// GetStartingPlayersUsingChangesHistory.
        /// </summary>
        public int[] GetPlayersIdStartingMatch(bool useChanges)
        {
           var idStarting = new int[6];
            idStarting[0] = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.FL).Id;
            idStarting[1] = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.BR).Id;
            idStarting[2] = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.FC).Id;
            idStarting[3] = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.FR).Id;
            if (useChanges)
            {
                idStarting[4] = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.BC).Id;
            }
            else
            {
                idStarting[4] = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.BD).Id;
            }

            idStarting[5] = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.BL).Id;
            
            if (useChanges)
            {
                idStarting = ChangeInfo.GetStartingPlayersUsingChangesHistory(idStarting);
            }
            
            return idStarting;
        }

        /// <summary>
        /// Clears all pending and completed changes and seeds history with one libero entry, in
        /// which the BD player replaced the BC player. This matches the lineup from
        /// GetPlayersIdStartingMatch(false), and lets the BC player come back later as a reverse
        /// change.
        /// </summary>
        public void SetStartingChanges(bool commitContendersToTeam)
        {
            ChangeInfo.PlayersToChanges.Clear();
            ChangeInfo.PlayersAfterChanges.Clear();
            _setFinished = false;
            
            var idStarting = GetPlayersIdStartingMatch(false);
            var benchLibero = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.BD).Id;
            var startingLibero = Team.TeamInfo.FindPlayerWithStartingPositionInList(ContenderStartingPosition.BC).Id;
            
            var startingLiberoChange = new TeamChangeContenderInfo
            {
                PlayerOutId = startingLibero,
                PlayerInId = benchLibero,
                LiberoChange = true
            };
            ChangeInfo.PlayersAfterChanges.Add(startingLiberoChange);

            foreach (var id in idStarting)
            {
                Team.GetContenderById(id).Stats.SetWasPlaying(true);
            }
            
            // With false, only the history and the played flags are reset, and the on-court lineup
            // is left unchanged.
            if(commitContendersToTeam)
                Team.SetCurrentlyPlayingPlayersViaId(idStarting);
        }
        
        public bool CheckIfPlayerIsCurrentlyPlaying(int contenderId)
        {
            return Team.CurrentlyPlayingPlayers.FirstOrDefault(x => x.ContenderInfo.Id == contenderId) != null;
        }
        
        /// <summary>
        /// Adds a pending swap with contenderId going out and reservedContenderId coming in. If a
        /// pending swap already exists with these two ids in the opposite roles, it is removed
        /// instead, so selecting a pair again cancels it. A change is flagged as a libero change
        /// when either side is a libero.
        /// </summary>
        public void AddPlayersToChange(int contenderId, int reservedContenderId)
        {
            if (contenderId == reservedContenderId)
            {
                return;
            }
            
            if (!CancelChange(contenderId, reservedContenderId))
            {
                var changeInfo = new TeamChangeContenderInfo();
                changeInfo.PlayerInId = reservedContenderId;
                changeInfo.PlayerOutId = contenderId;

                var contender = Team.GetContenderById(contenderId);
                var reservedContender = Team.GetContenderById(reservedContenderId);

                var reservedContenderIsLibero = reservedContender.ContenderInfo.Info.Position == ContenderPositionName.LIBERO;
                var currentContenderIsLibero = contender.ContenderInfo.Info.Position == ContenderPositionName.LIBERO;
                
                if (currentContenderIsLibero || reservedContenderIsLibero)
                    changeInfo.LiberoChange = true;
    
                ChangeInfo.PlayersToChanges.Add(changeInfo);
            }
        }
        
        /// <summary>
        /// Checks run in a fixed order and the first match decides the result. The order is:
        /// cancelling a pending swap, an open swap-back, the target's libero history, the source
        /// already waiting, the libero rules, the one-change-per-player limit, and finally a plain
        /// bench-for-court swap.
        /// </summary>
        private ChangeCancelReason CheckIfChangeIsAvailable(int contenderFromId, int contenderToId, TeamChangeAfterForthComingChanges changedTeam)
        {
            var contenderFrom = Team.GetContenderById(contenderFromId);
            var contenderTo = Team.GetContenderById(contenderToId);
            
            var fromIsLibero = contenderFrom.ContenderInfo.Info.Position == ContenderPositionName.LIBERO;
            var toIsLibero = contenderTo.ContenderInfo.Info.Position == ContenderPositionName.LIBERO;
            
            // player can cancel his change using the same button
            if (IsCancelChange(contenderFromId, contenderToId) || IsCancelChange(contenderToId, contenderFromId))
            { 
                // Cancelling is refused only when it would leave a different libero on court
                // alongside this one.
                if (fromIsLibero || toIsLibero)
                {
                    var liberoContender = fromIsLibero ? contenderFrom : contenderTo;
                    if (changedTeam.LiberoWillBeOnField != null && changedTeam.LiberoWillBeOnField.ContenderInfo.Id != liberoContender.ContenderInfo.Id)
                    {
                        return ChangeCancelReason.ReverseChangeTwoLiberoOnField;
                    }
                }
                return ChangeCancelReason.OK;
            }
            
            // two contenders was changed between themself by push a button in the same time the first time
            // we need to flag out that we have to change this player back later and now allow the other team to change
            if (IsReverseChange(contenderFromId, contenderToId) && !IsReverseChangeCompleted(contenderFromId, contenderToId))
            {
                return ChangeCancelReason.OK;
            }
            
            // contenderTo waits for change, so contenderFrom can replace him on short time
            if (HasReverseChangeWithLibero(contenderToId))
            {
                return ChangeCancelReason.HasReverseChange;
            }
            // the player already waits for change, so special case is needed
            if (IsPlayerWaitingForChange(contenderFromId))
            {
                return ChangeCancelReason.PlayerIsWaitingForChange;
            }
            
            // A libero change needs exactly one libero and one non-libero, a back-row non-libero
            // in the projection, and a libero who is off court and not waiting. The non-libero
            // must also be on court and not out of its original slot.
            if (fromIsLibero || toIsLibero)
            {
                if (contenderFrom.ContenderInfo.Info.Position == contenderTo.ContenderInfo.Info.Position)
                {
                    return ChangeCancelReason.LiberoForLibero;
                }

                var liberoContender = fromIsLibero ? contenderFrom : contenderTo;
                var notLiberoContender = fromIsLibero ? contenderTo : contenderFrom;
                
                if (changedTeam.LiberoWillBeOnField != null && changedTeam.LiberoWillBeOnField.ContenderInfo.Id != liberoContender.ContenderInfo.Id)
                {
                    return ChangeCancelReason.TwoLiberoOnField;
                }
                
                if (changedTeam.FrontContenders.Contains(notLiberoContender))
                {
                    return ChangeCancelReason.LiberoInFront;
                }

                if (changedTeam.PlayingContenders.Contains(liberoContender))
                {
                    return ChangeCancelReason.InvalidChange;
                }

                if (IsPlayerWaitingForChange(liberoContender.ContenderInfo.Id))
                {
                    return ChangeCancelReason.InvalidChange;
                }

                if (changedTeam.PlayingContenders.Contains(notLiberoContender) && !HasWaitingReversChange(notLiberoContender.ContenderInfo.Id))
                    return ChangeCancelReason.OK;
                
                return ChangeCancelReason.InvalidChange;
            }
            
            // A player already in a completed non-libero change cannot take part in another
            // ordinary change; only the swap-back accepted earlier in this method is allowed.
            if (WasPlayerChangedNotWithLibero(contenderFromId) || WasPlayerChangedNotWithLibero(contenderToId))
            {
                return ChangeCancelReason.PlayerLimitChanges;
            }

            // The final case accepts only a swap in which neither side is waiting and the target
            // is not on court in the projection.
            if (!IsPlayerWaitingForChange(contenderFromId) && !IsPlayerWaitingForChange(contenderToId) && !changedTeam.PlayingContenders.Contains(contenderTo))
            {
                return ChangeCancelReason.OK;
            }
            
            return ChangeCancelReason.InvalidChange;
        }

        public bool IsPlayerWaitingForChange(int contenderId)
        {
            foreach (var change in ChangeInfo.PlayersToChanges)
            {
                if (change.PlayerInId == contenderId || change.PlayerOutId == contenderId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches a pending change in the opposite direction, with from as its incoming player and
        /// to as its outgoing player.
        /// </summary>
        private bool IsCancelChange(int contenderFromId, int contenderToId)
        {
            foreach (var change in ChangeInfo.PlayersToChanges)
            {
                if (change.PlayerInId == contenderFromId && change.PlayerOutId == contenderToId)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Removes the first mirrored pending change and returns at once, so the list is never
        /// modified while the loop continues.
        /// </summary>
        private bool CancelChange(int contenderFromId, int contenderToId)
        {
            foreach (var change in ChangeInfo.PlayersToChanges)
            {
                if (change.PlayerInId == contenderFromId && change.PlayerOutId == contenderToId)
                {
                    ChangeInfo.PlayersToChanges.Remove(change);
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// An odd number of history entries means the player is currently out of its original slot.
        /// For example, coming in once gives 1 and returns true, while coming in and then going out
        /// gives 2 and returns false.
        /// </summary>
        public bool HasWaitingReversChange(int contenderId)
        {
            var count = 0;
            
            foreach (var change in ChangeInfo.PlayersAfterChanges)
            {
                if (change.PlayerInId == contenderId || change.PlayerOutId == contenderId)
                {
                    count++;
                }
            }
            
            return count % 2 == 1;
        }
        
        /// <summary>
        /// True when history has a change in which from came in for to, so a swap in the direction
        /// (from, to) undoes it.
        /// </summary>
        private bool IsReverseChange(int contenderFromId, int contenderToId)
        {
            foreach (var change in ChangeInfo.PlayersAfterChanges)
            {
                if (change.PlayerInId == contenderFromId && change.PlayerOutId == contenderToId)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Counts entries for the pair in both directions. Two or more means the pair has already
        /// swapped and swapped back.
        /// </summary>
        private bool IsReverseChangeCompleted(int contenderFromId, int contenderToId)
        {
            var count = 0;
            
            foreach (var change in ChangeInfo.PlayersAfterChanges)
            {
                if (change.PlayerInId == contenderFromId && change.PlayerOutId == contenderToId)
                {
                    count++;
                }
                else if (change.PlayerOutId == contenderFromId && change.PlayerInId == contenderToId)
                {
                    count++;
                }
            }
            
            return count >= 2;
        }
        
        public TeamChangeContenderInfo FindReverseChangePlayerIn(int contenderIn)
        {
            foreach (var change in ChangeInfo.PlayersAfterChanges)
            {
                if (change.PlayerInId == contenderIn)
                {
                    return change;
                }
            }
            
            return null;
        }
        
        /// <summary>
        /// Finds the partner a player must swap back with. Partners seen an even number of times
        /// cancel out, and exactly one must remain. For A with history A↔B, A↔B, A↔C, B is added
        /// then removed and C remains, so the A↔C entry is returned. An even count, or several
        /// remaining partners, gives null.
        /// </summary>
        public TeamChangeContenderInfo FindReverseChangePlayer(int contenderId)
        {
            var changesList = ChangeInfo.PlayersAfterChanges.FindAll(c => c.PlayerInId == contenderId || c.PlayerOutId == contenderId);

            if (changesList.Count % 2 == 0)
            {
                return null;
            }

            var idSet = new HashSet<int>();

            foreach (var change in changesList)
            {
                int contenderIdNested = change.PlayerInId == contenderId ? change.PlayerOutId : change.PlayerInId;
                
                if (!idSet.Contains(contenderIdNested))
                {
                    idSet.Add(contenderIdNested);
                    continue;
                }
                
                idSet.Remove(contenderIdNested);
            }

            if (idSet.Count != 1)
            {
                return null;
            }

            var id = idSet.First();
            return changesList.Find(c => c.PlayerInId == id || c.PlayerOutId == id);
        }

        /// <summary>
        /// Returns the first pending change involving the contender, or null when it has none.
        /// </summary>
        private TeamChangeContenderInfo FindReverseChangePlayerWaiting(int contenderId)
        {
            return ChangeInfo.PlayersToChanges.Find(c => c.PlayerInId == contenderId || c.PlayerOutId == contenderId);
        }

        public bool WasPlayerChangedNotWithLibero(int contenderId)
        {
            foreach (var change in ChangeInfo.PlayersAfterChanges)
            {
                if(change.LiberoChange) continue;
                
                if (change.PlayerInId == contenderId || change.PlayerOutId == contenderId)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Any history libero entry counts, including the seeded starting entry, so the BC and BD
        /// players always match here after SetStartingChanges.
        /// </summary>
        private bool HasReverseChangeWithLibero(int contenderId)
        {
            foreach (var change in ChangeInfo.PlayersAfterChanges)
            {
                if (!change.LiberoChange) continue;
                
                if (change.PlayerInId == contenderId || change.PlayerOutId == contenderId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
