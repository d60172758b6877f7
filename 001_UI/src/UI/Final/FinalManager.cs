/*
 * Shows the header of the tournament's closing-match screen. The match shown is the third-place
 * match until that match is completed, and the final after that. On awake, RefreshCurrentMatch
 * picks the match. SetInitData then fills the title bars, team names, name colours, flags and
 * indicator image, and SetScoreData writes the scores. RefreshCurrentMatch must run before the
 * other two, because both read _currentMatch. Each loaded sprite's holder goes into
 * _spritesHolder, which is marked for disposal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Localization;
using Rules;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Tournament;
using UnityEngine;
using UnityEngine.UI;

namespace  UI.Final
{
	public class FinalManager : CoreBehaviour
	{
		[SerializeField] private Text _barTitle;

		[SerializeField] private Text _barTitle2;
		
		[SerializeField] private Text _teamFirstName;

		[SerializeField] private Text _teamSecondName;
		
		[SerializeField] private Text _teamFirstScore;

		[SerializeField] private Text _teamSecondScore;

		[SerializeField] private Image _teamFirstFlag;

		[SerializeField] private Image _teamSecondFlag;

		[SerializeField] private Image _indicatorImage;

		[SerializeField] private Color _playerTeamColor;

		[SerializeField] private Color _otherTeamColor;
		
		/// <summary>
		/// SetInitData adds three holders here on every call: two flags and the indicator. Calling
		/// it again therefore grows the list rather than replacing its entries.
		/// </summary>
		[Dispose] private List<SmartAsset<Sprite>> _spritesHolder = new List<SmartAsset<Sprite>>();

		[CoreInject] private AssetBundleManager _assetBundleManager;
		
		[CoreInject] private TournamentManager _tournamentManager;
		
		[CoreInject] private GameTranslator _gameTranslator;
		
		private TournamentMatchDaySaved _currentMatch;

		/// <summary>
		/// _currentMatch is set only by RefreshCurrentMatch, which OnAwake calls first.
		/// </summary>
		public int GetCurrentDisplayMatchId()
		{
			return _currentMatch.MatchId;
		}
		
		protected override void OnAwake()
		{
			base.OnAwake();
			RefreshCurrentMatch();
			SetInitData();
			SetScoreData();
		}

		public void RefreshCurrentMatch()
		{
			var stageSaved = _tournamentManager.TournamentSaved.GetCurrentStage();

			// A completed third-place match picks the final; until then the third-place
			// match is shown.
			_currentMatch = _tournamentManager.ThirdPlaceMatch.MatchCompleted ? _tournamentManager.FinalMatch : _tournamentManager.ThirdPlaceMatch;
		}

		public void SetInitData()
		{
			var matchData = _tournamentManager.TournamentData.GetMatchById(_currentMatch.MatchId);
			var competitionType = _tournamentManager.CompetitionInfo.CompetitionType;
			var firstTeamId = _currentMatch.FirstTeamId;
			var secondTeamId = _currentMatch.SecondTeamId;
			var firstTeam = _tournamentManager.TeamsDataManager.GetTeam(firstTeamId);
			var secondTeam = _tournamentManager.TeamsDataManager.GetTeam(secondTeamId);
			var playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;

			// The subtitle is chosen by testing the match id, not by which field
			// RefreshCurrentMatch picked.
			_barTitle2.text =
				(_tournamentManager.IsThirdPlaceMatch(_currentMatch.MatchId) ? _gameTranslator.Translate("3PLACEMATCH") : _gameTranslator.Translate("FINAL")).ToUpper();
			
			// The date is formatted with the current language's culture, so the "dddd" weekday
			// name comes out in that language.
			var langLocale = Localization.LanguagesManager.CurrentLanguageLocale;
			var stadiumName = _gameTranslator.Translate(matchData.StadiumTag);

			string barText = string.Empty;
			
			// Competition types that allow it get the stadium name, a " | " separator and then the
			// date. Other types get only the date.
			if (competitionType.CanDisplayStadiumName())
			{
				barText = stadiumName + " | " +
				          matchData.DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(langLocale));
			}
			else
			{
				barText =
					matchData.DateTime.ToString("dddd dd.MM.yyyy HH:mm", CultureInfo.CreateSpecificCulture(langLocale));
			}

			_barTitle.text = barText.ToUpper();

			var firstFlagHolder =
				_assetBundleManager.GetAssetFromBundle<Sprite>("flags",
					firstTeam.FlagFileName);
			// The holder is kept so that the asset behind the sprite can be disposed together with
			// this object.
			_spritesHolder.Add(firstFlagHolder);
			_teamFirstFlag.sprite = firstFlagHolder.Value;

			var secondFlagHolder =
				_assetBundleManager.GetAssetFromBundle<Sprite>("flags",
					secondTeam.FlagFileName);
			_spritesHolder.Add(secondFlagHolder);
			_teamSecondFlag.sprite = secondFlagHolder.Value;
			
			_teamFirstName.text = firstTeam.TeamTranslatedName().ToUpper();
			_teamSecondName.text = secondTeam.TeamTranslatedName().ToUpper();
			
			// The player's team name is drawn in _playerTeamColor. If the player's team plays in
			// neither slot, both names get _otherTeamColor.
			_teamFirstName.color = playerTeamId == firstTeamId ? _playerTeamColor : _otherTeamColor;
			_teamSecondName.color = playerTeamId == secondTeamId ? _playerTeamColor : _otherTeamColor;

			SetIndicatorImage();
		}

		public void SetScoreData()
		{
			// Both scores read "?" until the match is completed. After that, each shows that
			// team's count of won sets.
			_teamFirstScore.text = !_currentMatch.MatchCompleted ? "?" : _currentMatch.FirstTeamWonSetsCount.ToString();
			_teamSecondScore.text = !_currentMatch.MatchCompleted ? "?" : _currentMatch.SecondTeamWonSetsCount.ToString();

		}

		private void SetIndicatorImage()
		{
			bool isThirdPlaceMatch = _tournamentManager.IsThirdPlaceMatch(_currentMatch.MatchId);
			var competitionType = _tournamentManager.CompetitionInfo.CompetitionType;
			var indicatorImagePath = isThirdPlaceMatch
				? competitionType.GetFinalSceneThirdPlaceIndicatorImagePath()
				: competitionType.GetFinalSceneFinalIndicatorImagePath();

			// The indicator path depends on the competition type and on whether this is the
			// third-place match. SetNativeSize then resizes the Image to the sprite's own pixel
			// size.
			var holder =_assetBundleManager.GetAssetFromBundle<Sprite>("match_summary", indicatorImagePath);
			_spritesHolder.Add(holder);
			_indicatorImage.sprite = holder.Value;
			_indicatorImage.SetNativeSize();
		}
	}
}
