/*
 * Keeps per-set statistics for one contender inside its saved StatisticsData and records the last
 * kind of attempt and of win. Every counter is addressed by the current set number from the
 * injected point rules. Init must be called first because Stats reads through the stored
 * contender.
 */
using System.Linq;
using Core;
using Core.Attributes;
using Match.InGameEvents;
using Rules;
using Saveable;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class ContenderStatistics : CoreBehaviour
	{
		const float BLOCK_ATTEMPT_DELAY = 2.0f;

		public LastScoreStatsAction LastScoreActionWin = LastScoreStatsAction.NONE;
		public LastScoreStatsAction LastScoreActionAttempt = LastScoreStatsAction.NONE;

		[CoreInject]
		private GameRules _gameRules;
		private ContenderScript _contender;

		public GameRulesPoints PointsRules
		{
			// If injection has not happened yet, Initialize is called before the point rules are
			// read.
			get
			{
				if (_gameRules == null)
				{
					Initialize();
				}
				return _gameRules.PointRules;
			}
		}

		private int CurrentSet => PointsRules.CurrentSetNumber;

		public StatisticsData Stats => _contender.ContenderInfo.StatisticsData;

		public void Init(ContenderScript contender)
		{
			_contender = contender;
		}



		public void AddAttackAttempt(int value)
		{
			// CurrentSet is used directly as the index, so StatsInSet must already hold an entry
			// for that set number. Attempt counters are not clamped.
			this.Stats.StatsInSet[CurrentSet].AttackAttempt += value;
			LastScoreActionAttempt = LastScoreStatsAction.ATTACK;
		}

		public void SetWasPlaying(bool wasPlaying)
		{
			this.Stats.StatsInSet[CurrentSet].WasPlaying = wasPlaying;
		}

		public void AddBlockAttempt(int value)
		{
			
			var time = Time.time;
			// Attempts less than 2 seconds after the previous counted one are dropped. Because the
			// stamp starts at 0, attempts are also dropped while Time.time is below 2.
			if ((time - _lastBlockAttemptTime) < BLOCK_ATTEMPT_DELAY)
				return;

			_lastBlockAttemptTime = time;
			
			this.Stats.StatsInSet[CurrentSet].BlockAttempt += value;
			LastScoreActionAttempt = LastScoreStatsAction.BLOCK;
		}
		
		private float _lastBlockAttemptTime = 0;

		public void AddServeAttempt(int value)
		{
			this.Stats.StatsInSet[CurrentSet].ServeAttempt += value;
			LastScoreActionAttempt = LastScoreStatsAction.SERVE;
		}

		public void AddAttackWin(int value)
		{
			var prev = this.Stats.StatsInSet[CurrentSet].AttackWin;
			// Win counters can be lowered with a negative value but never below zero. Example:
			// prev 1 and value -3 give 0.
			this.Stats.StatsInSet[CurrentSet].AttackWin= Mathf.Max(prev + value, 0);
			LastScoreActionWin = LastScoreStatsAction.ATTACK;
		}

		public void AddBlockWin(int value)
		{
			var prev = this.Stats.StatsInSet[CurrentSet].BlockWin;
			this.Stats.StatsInSet[CurrentSet].BlockWin = Mathf.Max(prev + value, 0);
			LastScoreActionWin = LastScoreStatsAction.BLOCK;
		}

		public void AddServeWin(int value)
		{
			var prev = this.Stats.StatsInSet[CurrentSet].ServeWin; 
			this.Stats.StatsInSet[CurrentSet].ServeWin = Mathf.Max(prev + value, 0);
			LastScoreActionWin = LastScoreStatsAction.SERVE;
		}

		public void AddOpponentError(int vrpValue)
		{
			var prev = this.Stats.StatsInSet[CurrentSet].OpponentError; 
			this.Stats.StatsInSet[CurrentSet].OpponentError = Mathf.Max(prev + vrpValue, 0);
			LastScoreActionWin = LastScoreStatsAction.OPPONENT_ERROR;
		}

		public int GetServeWinAll()
		{
			// Totals serve wins across all sets, not just the current one.
			return this.Stats.StatsInSet.Sum(s => s.ServeWin);
		}
	}
}
