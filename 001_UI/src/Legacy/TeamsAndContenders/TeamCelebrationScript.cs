/*
 * Moves one team's players between rallies in response to match events. On a point, set or score
 * update, the scoring side gathers in a circle around its zone and the other side walks to its
 * next rally positions. _contendersToPositionCount and _contenderOnPositionsCount track how many
 * dispatched players have arrived, and the Info flags pass state between the event handlers, the
 * arrival callbacks and Update. A finished celebration leads, after 0.8 s, into the move to rally
 * positions, and that move's completion together with Confirm makes Update publish
 * TeamReadyForNextPlayBeforeChangeEvent. OnInit must run first, since every handler reads _team
 * and Info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Attributes;
using Core.Collections;
using UnityEngine;
using CommonNetworkLayer.Types;
using Match.InGameEvents;
using Rules;
using Saveable;
using VolleyballChampionshipsMultiCommonTypes;

namespace Legacy.TeamsAndContenders
{
    public class TeamCelebrationScript : Core.CoreBehaviour
    {
        /// <summary>
        /// Set only in OnInit, so any event arriving before OnInit will fail on this being null.
        /// </summary>
        private TeamScript _team;
        /// <summary>
        /// Count of dispatched players whose arrival callback has been counted; reaching
        /// _contendersToPositionCount ends the current move phase.
        /// </summary>
        private int _contenderOnPositionsCount = 0;
        /// <summary>
        /// Number of non-null players sent in the current move phase; CelebratePoint and
        /// MovePlayersToRandomPositions reset and refill it.
        /// </summary>
        private int _contendersToPositionCount = 0;
        /// <summary>
        /// Set by CelebratePoint to the team zone's position; arriving celebrators turn to face it.
        /// </summary>
        private Vector3 _teamCelebrationCenterPoint;

        /// <summary>
        /// Taken from the team's TeamInfo in OnInit; its flags (Confirm, CelebrationFinished,
        /// PlayersReady, JudgeCelebration) carry state between handlers and Update.
        /// </summary>
        public TeamCelebrationScriptInfo Info;

        [CoreInject] private GameRulesPoints _gameRulesPoints;
        [CoreInject] private ClientNetworkLayer.Logic.OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

        public void OnInit(TeamScript team)
        {
            _team = team;
            Info = team.TeamInfo.CelebrationInfo;
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
		private void OnTeamScoredPointEvent(object sender, EventArgs arg)
		{
			// The handler is registered only for TeamScoredPointEvent, so the cast is expected to
			// succeed.
			var pointEvent = arg as TeamScoredPointEvent;
			// Resetting first unsubscribes leftover arrival callbacks and stops movement, so
			// arrivals from an earlier phase cannot add to the new counts.
			ResetCelebrationFlags();
			if (pointEvent.GameRulesPoints.PointsInfo.LastScoredPointTeamId == _team.TeamId)
				CelebratePoint();
			else
			{
				// When the set is over, the losing side stays put and the set event drives what
				// follows.
				if (!pointEvent.GameRulesPoints.CheckSetShouldEnd())
				{
					MovePlayersToRandomPositions();
				}
			}
		}

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent))]
		private void OnTeamScoredSetEvent(object sender, EventArgs arg)
		{
			var pointEvent = arg as TeamScoredSetEvent;
			// Only the set winner celebrates; Confirm is set up front so Update publishes
			// readiness once the follow-up move to positions completes.
			if ((arg as TeamScoredSetEvent).Points.PointsInfo.LastScoredPointTeamId == _team.TeamId)
			{
				ResetCelebrationFlags();
				Info.Confirm = true;
				CelebratePoint();
			}

			// This runs for both teams unless the match is over; the PlayersReady guard lets only
			// the first of this call and the Update path schedule the publish.
			if (!pointEvent.Points.CheckMatchShouldEnd())
				InvokeEventReadyForNextBall(3.5f);
		}

        [CoreRegisterEventHandler(typeof(TeamTookChallengeEvent))]
        private void OnEventTeamTookChallenge(object sender, EventArgs arg)
        {
            MoveClosestPlayersToJudge();
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent))]
		private void OnTeamScoredPointUpdatedEvent(object sender, EventArgs arg)
		{
			var pointEvent = arg as TeamScoredPointUpdateEvent;
			// Cleared on every score update so MovePlayerToPosition and
			// MovePlayerToPositionCelebratePoint stop returning early after a judge walk.
			Info.JudgeCelebration = false;
            if (pointEvent.Points.PointsInfo.LastScoredPointTeamId == _team.TeamId)
			{
				// A point decided by a challenge restarts the celebration; Confirm stays false
				// when the set ends, so Update will not publish readiness then.
				if (pointEvent.Points.PointsInfo.ChallengeTaken)
				{
					ResetCelebrationFlags();
					Info.Confirm = !pointEvent.Points.CheckSetShouldEnd();
                    CelebratePoint();
					return;
				}				
				// If players already arrived before this update, readiness is published now;
				// otherwise Confirm makes Update publish once CelebrationFinished is set.
				if (Info.CelebrationFinished)
				{
					if (!pointEvent.Points.CheckSetShouldEnd())
						InvokeEventReadyForNextBall();
				}
				else
					Info.Confirm = !pointEvent.Points.CheckSetShouldEnd();
			}
			else
			{
				if (pointEvent.Points.PointsInfo.ChallengeTaken)
				{
					ResetCelebrationFlags();
					Info.Confirm = !pointEvent.Points.CheckSetShouldEnd();
                    MovePlayersToRandomPositions();
					return;
				}
				if (Info.CelebrationFinished)
				{
					if (!pointEvent.Points.CheckSetShouldEnd())
						InvokeEventReadyForNextBall();
				}
				else
					Info.Confirm = !pointEvent.Points.CheckSetShouldEnd();
			}
		}

        /// <summary>
        /// Defaults to defend-serve positions; the scoring team gets serving positions, taken from
        /// the next position set only when it did not serve last and has not already changed
        /// positions.
        /// </summary>
        private void MovePlayersToRandomPositions()
        {
            //standart
            var positions = _team.Positions.CurrentPositionSet.GetPositionsForTeamDefendServe();
            if (_gameRulesPoints.PointsInfo.LastScoredPointTeamId == _team.TeamId)
            {
                if (_gameRulesPoints.PointsInfo.LastServingTeamId == _team.TeamId || _team.Positions.PositionInfo.AlreadyChangedPositions)
                    positions = _team.Positions.CurrentPositionSet.GetPositionForServingTeam();
                else
                    positions = _team.Positions.GetNextPosition().GetPositionForServingTeam();
            }

            _contendersToPositionCount = 0;
            _contenderOnPositionsCount = 0;
            // Six fixed slots; slots beyond the array length or holding null are skipped and not
            // counted, so positions must hold at least as many entries as players sent.
            for (int i = 0; i < 6; i++)
            {
                if (_team.CurrentlyPlayingPlayers != null)
                {
                    if (_team.CurrentlyPlayingPlayers.Length - 1 >= i)
                    {
                        var player = _team.CurrentlyPlayingPlayers[i];
                        if (player != null)
                        {
                            _contendersToPositionCount++;
                            MovePlayerToPosition(player, positions[i]);
                        }
                    }
                }
            }
        }

        private void InvokeEventReadyForNextBall(float delay = 0.5f)
        {
            // PlayersReady is set before the delay starts, so repeated calls during the delay do
            // not schedule a second publish.
            if (Info.PlayersReady)
                return;

            Info.PlayersReady = true;
            StartCoroutine(InvokeWithDelayCoroutine(() =>
            {
                Publish(new TeamReadyForNextPlayBeforeChangeEvent(_team));
            }, delay));
        }

        private void OnEventPlayerIsOnPositionCelebratePoint(ContenderScript contender, Vector3 position, bool canceled)
        {
            // Both callbacks are removed so each dispatch is counted at most once.
            contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
            contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;
            // Only completed moves count toward the arrival total.
            if (!canceled)
            {
                contender.Animation.LookAtPoint(_teamCelebrationCenterPoint, true);
                _contenderOnPositionsCount++;
                // After the last celebrator arrives, the team walks to rally positions 0.8 s
                // later; with a zero score the players remain in the circle.
                if (_contenderOnPositionsCount >= _contendersToPositionCount && !_gameRulesPoints.IsZeroScore)
                    StartCoroutine(CaroutineMovePlayersToRandomPositionDelayed(0.8f));
            }
        }

        private IEnumerator CaroutineMovePlayersToRandomPositionDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            MovePlayersToRandomPositions();
        }

        private void OnEventPlayerIsOnPosition(ContenderScript contender, Vector3 position, bool canceled)
        {
            // Only our own contender in multiplayer reports its arrival, sending team id,
            // contender id and current position over TCP.
            if (contender.IsMultiplayer && contender.IsOurContender)
            {
                _outgoingClientRequestsQueue.EnqueueTcp(
                    new NetworkRequest(31,
                        ZeroFormatterSerializer.Serialize(
                            new ContenderOnPositionRequest(
                                (byte)contender.TeamId,
                                (byte)contender.ContenderInfo.Id,
                                contender.transform.position
                            )
                        )
                    )
                );
            }

            contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
            contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;
            // The player faces the net whether or not the move was canceled.
            contender.Animation.LookAtNet();
            // A canceled move still counts when the point was decided by a challenge.
            if (!canceled || _gameRulesPoints.PointsInfo.ChallengeTaken)
            {
                _contenderOnPositionsCount++;
                if (_contenderOnPositionsCount >= _contendersToPositionCount)
                    Info.CelebrationFinished = true;
            }
        }

        private void ResetCelebrationFlags()
        {
            // PlayersReady and JudgeCelebration are left as they are.
            Info.CelebrationFinished = false;
            Info.Confirm = false;

            // Empty slots are skipped, as in the other loops.
            foreach (var contender in _team.CurrentlyPlayingPlayers)
            {
                if (contender == null)
                    continue;
                contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
                contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;
                contender.Movement.StopMovement();
            }
            // Only the arrival count is reset here; the dispatching methods reset the sent count
            // themselves.
            _contenderOnPositionsCount = 0;
        }

        private void MoveClosestPlayersToJudge()
        {
            // Players line up from x = -5 outward, each 0.5 further in x and in z; for a team with
            // IsTeamUp set and three players: (-5,0,0.5), (-5.5,0,1), (-6,0,1.5), while the other
            // team mirrors z.
            var judgeOfficePoint = new Vector3(-5f, 0, 0);
            var players = FindPlayersWithShortestDistanceToPosition(CollectionsExtension.Random.Range(1, 4), judgeOfficePoint);
            // With no players on the field there is nothing to move.
            if (players == null || players.Length == 0)
                return;
            float offsetStepPositive = _team.IsTeamUp ? 0.5f : -0.5f;
            float zOffset = _team.IsTeamUp ? 0.5f : -0.5f;
            float xOffset = -5f;
            // While set, both move helpers return early, so celebration and positioning leave the
            // judge walkers alone until a score update clears it.
            Info.JudgeCelebration = true;
            foreach (var player in players)
            {
                player.Movement.StopMovement();
                player.Movement.CantMove = false;
                player.Movement.MoveContenderToPosition(new Vector3(xOffset, 0, zOffset), ContenderMovementType.Normal);
                player.Movement.OnPlayerGotToPosition += OnPlayerIsOnPositionJudge;
                zOffset += offsetStepPositive;
                xOffset -= 0.5f;
            }
        }

        private void OnPlayerIsOnPositionJudge(ContenderScript contender, Vector3 position, bool canceled)
        {
            contender.Movement.OnPlayerGotToPosition -= OnPlayerIsOnPositionJudge;
            if (!canceled)
            {
                // On arrival the player turns toward x = -5.6 on the centre line.
                contender.Animation.LookAtPoint(new Vector3(-5.6f, 0, 0), true);
            }
        }

        private void CelebratePoint()
		{
			_teamCelebrationCenterPoint = _team.Zone.transform.position;
			// Six slots on a radius-1.5 circle around the zone, one per CirclePart value cast from
			// the index.
			Vector3?[] positions = new Vector3?[6];
			for (int i = 0; i < positions.Length; i++)
                positions[i] = _teamCelebrationCenterPoint.PositionInCircle(1.5f, (VectorsExtension.CirclePart)i);

			int count = _team.CurrentlyPlayingPlayers.Length;
			_contendersToPositionCount = 0;
			_contenderOnPositionsCount = 0;

			// Greedy assignment in array order: each player takes the nearest free slot, which is
			// then set to null. If slot 2 is nearest to players 0 and 1, player 0 gets it and
			// player 1 takes its next nearest slot.
			for (int i = 0; i < count; i++)
			{
				if (_team.CurrentlyPlayingPlayers[i] != null)
				{
					_contendersToPositionCount++;
					var player = _team.CurrentlyPlayingPlayers[i];

					int index = FindShortestPathIndexForPlayer(positions, player);
					// Once every slot is taken the search returns -1 and that player is not moved.
					if (index >= 0)
					{
						var position = positions[index].Value;
						MovePlayerToPositionCelebratePoint(player, position);
						positions[index] = null;
					}
				}
			}
		}

		private void MovePlayerToPositionCelebratePoint(ContenderScript contender, Vector3 position)
		{
			// Removing both callbacks before adding one prevents a player from holding two
			// subscriptions.
			contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
			contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;

			if (Info.JudgeCelebration)
				return;

			contender.Movement.StopMovement();
			contender.Movement.CantMove = false;
			contender.Movement.OnPlayerGotToPosition += OnEventPlayerIsOnPositionCelebratePoint;

			contender.Movement.MoveContenderToPosition(position, ContenderMovementType.Normal);
		}

		private void MovePlayerToPosition(ContenderScript contender, Vector3 position)
		{
			contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPositionCelebratePoint;
			contender.Movement.OnPlayerGotToPosition -= OnEventPlayerIsOnPosition;

			if (Info.JudgeCelebration)
				return;

			contender.Movement.StopMovement();
			contender.Movement.CantMove = false;
			contender.Movement.OnPlayerGotToPosition += OnEventPlayerIsOnPosition;
			contender.Movement.MoveContenderToPosition(position, ContenderMovementType.Normal, true);
		}

		private int FindShortestPathIndexForPlayer(Vector3?[] positions, ContenderScript contender)
		{
			// Returns -1 when every entry is null; a strict comparison keeps the lowest index on
			// equal distances.
			int index = -1;
			float min = float.MaxValue;

			for (int i = 0; i < positions.Length; i++)
			{
				var item = positions[i];
				if (item.HasValue)
				{
					var distance = Mathf.Abs(Vector3.Distance(contender.transform.position, item.Value));
					if (distance < min)
					{
						index = i;
						min = distance;
					}
				}
			}
			return index;
		}

		private ContenderScript[] FindPlayersWithShortestDistanceToPosition(int findCount, Vector3 position)
		{
			// Returns up to findCount players, nearest first, or fewer when fewer are on the
			// field.
			if (findCount == 0)
				return new ContenderScript[0];

			List<DistanceContender> _distanceContenders = new List<DistanceContender>(20);

			for (int i = 0; i < _team.CurrentlyPlayingPlayers.Length; i++)
			{
				var player = _team.CurrentlyPlayingPlayers[i];
				if (player != null)
				{
					var distance = Mathf.Abs(Vector3.Distance(position, player.transform.position));
					DistanceContender distanceContender = new DistanceContender()
					{
						Distance = distance,
						Contender = player
					};
					_distanceContenders.Add(distanceContender);
				}
			}

			// List.Sort is not stable, so players at equal distance may come out in either order.
			_distanceContenders.Sort((x, y) => x.Distance.CompareTo(y.Distance));

			List<ContenderScript> sortedContenders = new List<ContenderScript>(20);
			int count = 0;
			foreach (var item in _distanceContenders)
			{
				if (count == findCount)
					break;
				sortedContenders.Add(item.Contender);
				count++;
			}

			return sortedContenders.ToArray();
		}

        // На случай, если все в одном проходе не отработается
        // Отдельные места в которых вызываются события, нужно использовать Confirm
        private void Update()
        {
            // Info is null until OnInit has run.
            if (Info != null)
            {
                if (Info.Confirm && Info.CelebrationFinished)
                {
                    // Clearing Confirm before the call makes this fire once per confirmation.
                    Info.Confirm = false;
                    InvokeEventReadyForNextBall(0.5f);
                }
            }
        }
    }
}
