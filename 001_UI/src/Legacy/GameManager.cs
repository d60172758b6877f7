/*
 * Turns match events into sound requests and, when a match is won, persists the result. Each
 * handler is bound to one event type through its attribute and casts the untyped argument back to
 * that type. The point and set handlers pick a sound by checking the last scoring team with the
 * game rules. The end-of-match pair splits the work: the earlier event saves the game and, for
 * tournament play, the competition; the final event restores normal time, switches to the summary
 * scene and starts menu music.
 */
using System;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Match.InGameEvents;
using Rules;
using Saveable;
using Sounds;
using Tournament;
using UI;
using UnityEngine;

namespace Legacy
{
	public class GameManager : CoreBehaviour
	{
		/// <summary>
		/// Filled by the dependency injector, not in code here; the handlers below assume all three
		/// are set.
		/// </summary>
		[CoreInject]
		private GameRules _gameRules;
		[CoreInject]
		private TournamentManager _tournamentManager;
		[CoreInject]
		private GameSaveManager _gameSaveManager;

		/// <summary>
		/// Runs once when this behaviour starts, so match music begins as the match scene loads.
		/// </summary>
		private void Start()
		{
			this.Publish<SoundManager.PlayMatchMusicEvent>(new SoundManager.PlayMatchMusicEvent());
		}

		[CoreRegisterEventHandler(typeof(TeamTookChallengeEvent))]
		private void OnTeamTookChallengeEvent(object sender, EventArgs arg)
		{
			this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.Whistle));
		}

		[CoreRegisterEventHandler(typeof(GameServingOnPositionsEvent))]
		private void OnGameServingOnPositionsEvent(object sender, EventArgs arg)
		{
			// Only the serving side's positioning triggers a whistle; the other side's update is
			// ignored.
			if ((arg as GameServingOnPositionsEvent).TeamServePositions.IsServingTeam)
			{
				this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.Whistle));
			}
		}

		[CoreRegisterEventHandler(typeof(TeamWonMatchEvent))]
		private void OnTeamWonMatchEvent(object sender, EventArgs arg)
		{
			// Resets the time scale before leaving, so the summary scene runs at normal speed
			// whatever scale the match left behind.
			Time.timeScale = 1f;
			this.Publish<SceneChangeEvent>(new SceneChangeEvent(SceneName.AfterMatchSummary));
			this.Publish<SoundManager.PlayMusicEvent>(new SoundManager.PlayMusicEvent());
		}

		[CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
		private void OnTeamScoredPointEvent(object sender, EventArgs arg)
		{
			TeamScoredPointEvent teamScoredPointEvent = arg as TeamScoredPointEvent;
			// When IsTeamUp is true for the team that just scored, the LostPoint sound plays;
			// otherwise PointScored. A second whistle request with 1.5f follows either way.
			if (_gameRules.IsTeamUp(teamScoredPointEvent.GameRulesPoints.PointsInfo.LastScoredPointTeamId))
			{
				this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.LostPoint));
			}
			else
			{
				this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.PointScored));
			}
			this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.Whistle, 1.5f));
		}

		[CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent))]
		private void OnTeamScoredPointUpdateEvent(object sender, EventArgs arg)
		{
			TeamScoredPointUpdateEvent teamScoredPointUpdateEvent = arg as TeamScoredPointUpdateEvent;
			// Sounds are replayed only for updates caused by a challenge; plain updates stay
			// silent.
			if (teamScoredPointUpdateEvent.Points.PointsInfo.ChallengeTaken)
			{
				if (_gameRules.IsTeamUp(teamScoredPointUpdateEvent.Points.PointsInfo.LastScoredPointTeamId))
				{
					this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.LostPoint));
				}
				else
				{
					this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.PointScored));
				}
				this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.Whistle, 1.5f));
			}
		}

		[CoreRegisterEventHandler(typeof(GameTeamScoredSetPreviousEvent))]
		private void OnGameTeamScoredSetPreviousEvent(object sender, EventArgs arg)
		{
			GameTeamScoredSetPreviousEvent gameTeamScoredSetPreviousEvent = arg as GameTeamScoredSetPreviousEvent;
			// Same team test as for points, but the other branch plays ScoredSet and no whistle is
			// sent.
			if (_gameRules.IsTeamUp(gameTeamScoredSetPreviousEvent.Points.PointsInfo.LastScoredPointTeamId))
			{
				this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.LostPoint));
			}
			else
			{
				this.Publish<PlayMatchSoundEvent>(new PlayMatchSoundEvent(SoundType.ScoredSet));
			}
		}

		[CoreRegisterEventHandler(typeof(TeamWonMatchPreviousEvent))]
		private void OnTeamWonMatchPreviousEvent(object sender, EventArgs arg)
		{
			// Set first, so both saves below write a record already marked as ended.
			_gameSaveManager.CurrentGame.Value.MatchEnded = true;
			GameSaver.SaveRecord<GameSaveCompetitionInfo> currentCompetition = _gameSaveManager.CurrentCompetition;
			GameSaveCompetitionInfo value = currentCompetition.Value;
			// Quick matches skip all tournament bookkeeping, but the current game is still saved
			// below in every case.
			if (value.CompetitionType != CompetitionType.QuickMatch)
			{
				TournamentMatchDaySaved tournamentMatchDaySaved = value.Tournament.FindMatchById(_gameSaveManager.CurrentGame.Value.MatchId);
				tournamentMatchDaySaved.FillAfterMatchEnded(_gameSaveManager.CurrentGame.Value);
				// The saved match is filled with the game's data first, so the result and
				// statistics calls work from the finished match.
				_tournamentManager.SetMatchResult(tournamentMatchDaySaved, false);
				_tournamentManager.SetTournamentStatistics(tournamentMatchDaySaved, value);
				currentCompetition.Save();
			}
			_gameSaveManager.CurrentGame.Save();
		}
	}
}
