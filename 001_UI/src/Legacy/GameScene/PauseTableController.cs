/*
 * Fills the pause screen's set-by-set score table. It has one column per set, a header row, a
 * first-team row (the saved up team) and a second-team row (the saved down team), and it also sets
 * both team flags. Start loads the flags and fills every column, and point and set events redraw
 * the current column. Finished sets read their score from the sets history, the current set reads
 * live points, and later sets show "-".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.Reflection;
using Match.InGameEvents;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using UnityEngine;
using UnityEngine.UI;


namespace Legacy.GameScene
{
	public class PauseTableController : CoreBehaviour
	{
		[CoreInject] private GameSaveManager _gameSaveManager;
		[CoreInject] private AssetBundleManager _assetBundleManager;
		[CoreInject] private GameRules _gameRules;
		/// <summary>
		/// Keeps the loaded flag assets so BeforeDispose can release them; its capacity of 2 fits
		/// the two flags.
		/// </summary>
		[Dispose] private readonly List<SmartAsset<Sprite>> _spritesHolder = new List<SmartAsset<Sprite>>(2);

		private GameSaveMatchData MatchData => _gameSaveManager.CurrentGame.Value;
		/// <summary>
		/// The first team is always the saved up team and the second the down team, whatever side
		/// they stand on now.
		/// </summary>
		private GameSaveTeamInfo TeamFirst => MatchData.TeamUpInfo;
		private GameSaveTeamInfo SecondTeam => MatchData.TeamDownInfo;

		[SerializeField] private Image _teamFirstFlag;
		[SerializeField] private Image _teamSecondFlag;

		[SerializeField] private PauseTableSet[] _headerSet;
		[SerializeField] private PauseTableSet[] _firstTeamSet;
		[SerializeField] private PauseTableSet[] _secondTeamSet;

		[CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
		void OnTeamScoredPointEvent(object sender, EventArgs arg)
		{
			ReloadDataOnCurrentSet();
		}

		[CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent))]
		void OnTeamScoredPointUpdateEvent(object sender, EventArgs arg)
		{
			ReloadDataOnCurrentSet();
		}

		[CoreRegisterEventHandler(typeof(TeamScoredSetEvent))]
		void OnTeamScoredSetEvent(object sender, EventArgs arg)
		{
			ReloadDataOnCurrentSet();
			// Also redraws the column before CurrentSet, so the set that just ended shows its
			// final score.
			ReloadDataOnSet(_gameRules.PointRules.PointsInfo.CurrentSet - 1);
		}

		void Start()
		{
			StartCoroutine(InitFlags());

			for (int i = 0; i < _headerSet.Length; i++)
			{
				ReloadDataOnSet(i);
			}
		}

		/// <summary>
		/// Loads the flags one after the other; the second request starts only after the first has
		/// finished.
		/// </summary>
		IEnumerator InitFlags()
		{
			yield return _assetBundleManager.GetAssetFromBundleAsync("flags",
					TeamFirst.Team.FlagFileName, (SmartAsset<Sprite> s) =>
					{
						_spritesHolder.Add(s);
						_teamFirstFlag.sprite = s.Value;
					});

			yield return _assetBundleManager.GetAssetFromBundleAsync("flags",
					SecondTeam.Team.FlagFileName, (SmartAsset<Sprite> s) =>
					{
						_spritesHolder.Add(s);
						_teamSecondFlag.sprite = s.Value;
					});
		}

		void ReloadDataOnCurrentSet()
		{
			ReloadDataOnSet(_gameRules.PointRules.PointsInfo.CurrentSet);
		}

		void ReloadDataOnSet(int set)
		{
			// Overlay and score branches compare against CurrentSetNumber, while callers choose
			// the column from PointsInfo.CurrentSet.
			int currentSet = _gameRules.PointRules.CurrentSetNumber;

			// A set past the last column has nothing to redraw.
			if (set >= _headerSet.Length)
				return;

			// The two team arrays are indexed with the same value, so each must be at least as
			// long as _headerSet.
			PauseTableSet headerSet = _headerSet[set];
			PauseTableSet firstTeamSet = _firstTeamSet[set];
			PauseTableSet secondTeamSet = _secondTeamSet[set];

			headerSet.SetCurrentSetOverlayVisible(set == currentSet);
			firstTeamSet.SetCurrentSetOverlayVisible(set == currentSet);
			secondTeamSet.SetCurrentSetOverlayVisible(set == currentSet);

			// -1 means no score, which SetValue shows as "-", for sets not yet reached.
			int firstTeamPointToDisplay = -1;
			int secondTeamPointToDisplay = -1;

			if (set < currentSet)
			{
				GameRulesSetHistoryEntry pointRule = _gameRules.PointRules.PointsInfo.SetsHistory[set];
				// For a history entry won 25–20 by team 7, the team whose id is 7 shows 25 and the
				// other shows 20.
				firstTeamPointToDisplay = pointRule.TeamIdWonSet == TeamFirst.Team.Id
						? pointRule.PointsTeamWon : pointRule.PointsTeamLose;
				secondTeamPointToDisplay = pointRule.TeamIdWonSet == SecondTeam.Team.Id
						? pointRule.PointsTeamWon : pointRule.PointsTeamLose;
			}
			else if (currentSet == set)
			{
				// If FirstTeamIsUp, the first row takes TeamUpPoints and the second
				// TeamDownPoints; otherwise they swap.
				firstTeamPointToDisplay = MatchData.FirstTeamIsUp ?
						_gameRules.PointRules.PointsInfo.TeamUpPoints : _gameRules.PointRules.PointsInfo.TeamDownPoints;

				secondTeamPointToDisplay = !MatchData.FirstTeamIsUp ?
						_gameRules.PointRules.PointsInfo.TeamUpPoints : _gameRules.PointRules.PointsInfo.TeamDownPoints;
			}

			firstTeamSet.SetValue(firstTeamPointToDisplay == -1 ? "-" : firstTeamPointToDisplay.ToString());
			secondTeamSet.SetValue(secondTeamPointToDisplay == -1 ? "-" : secondTeamPointToDisplay.ToString());
		}

		protected override void BeforeDispose()
		{
			base.BeforeDispose();
			_spritesHolder?.Each(s => s.Dispose());
		}
	}
}

namespace Legacy.GameScene
{
	public class PauseTableSet : MonoBehaviour
	{
		[SerializeField] Image _currentSetOverlay;
		[SerializeField] Text _text;

		public void SetCurrentSetOverlayVisible(bool visible)
		{
			_currentSetOverlay.enabled = visible;
		}

		public void SetValue(string value)
		{
			_text.text = value;
		}
	}
}
