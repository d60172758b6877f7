/*
 * Fills the scene shown after the final has been won. Start first publishes the top bar, giving
 * OnBackButtonClick as both callbacks. It then switches on the cup that matches the competition
 * type and writes the winner's name, flag, reward amount and message into every element of the
 * text and image arrays. It also credits the reward currency and reports the first-place
 * achievements. The winner shown is the player's team; the final's result is not read for that.
 * Going back removes the current saved game and returns to the main menu.
 */
using System;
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
using UI;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;
using Achievements;
using UnityEngine.SceneManagement;

namespace UI.FinalVictory
{
	public class FinalVictorySceneManager : CoreBehaviour
	{
		[SerializeField] private GameObject _levpCupObject;

		[SerializeField] private GameObject _nationsCupObject;

		[SerializeField] private GameObject _worldChampionships2018CupObject;
		
		/// <summary>
		/// Each array may hold several fields. InitText gives every element of an array the same
		/// value.
		/// </summary>
		[SerializeField] private Text[] _winnerTeamName;

		[SerializeField] private Text[] _infoText;

		[SerializeField] private Image[] _winnerTeamFlag;

		[SerializeField] private Text[] _pointsCount;

		[SerializeField] private Text[] _victoryText;
		
		[CoreInject] private TournamentManager _tournamentManager;
		
		[CoreInject] private GameSaveManager _gameSaveManager;

		[CoreInject] private GameTranslator _gameTranslator;
		
		[CoreInject] private VirtualStoreAssets _virtualStoreAssets;
		
		[CoreInject] private AssetBundleManager _assetBundleManager;
		
		[CoreInject] private AchievementsManager _achievementsManager;
		
		[Dispose] private SmartAsset<Sprite> _spriteHolder;
		
		private void Start()
		{
			// Both callbacks are OnBackButtonClick, so either way of leaving the scene removes the
			// current save.
			Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("FINAL"), false, false,
				OnBackButtonClick, OnBackButtonClick));

			InitCupOnTournament();
			InitText();
			AddAchievement();
		}

		private void InitText()
		{
			var stage = _tournamentManager.FinalMatch;
			var playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
			var playerTeam = _tournamentManager.TeamsDataManager.GetTeam(playerTeamId);
			var difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
			var setLength = _tournamentManager.CompetitionInfo.SetLength;
			var victoryText = _gameTranslator.Translate("WIN");
			string infoMessage = string.Empty;

			// On HARD, the message names the competition and is uppercased. On any other level, it
			// suggests trying a higher difficulty.
			if (difficultyLevel == TeamsAndContenders.Single.DifficultyLevel.HARD)
			{
				var competitionType = _tournamentManager.CompetitionInfo.CompetitionType;
				var competitionName = _gameTranslator.Translate(competitionType.GetCompetitionFinalDisplayTag());
				infoMessage = string.Format(_gameTranslator.Translate("FINAL_VICTORY_HARD_MSG"), competitionName).ToUpper();
			}
			else
			{
				infoMessage = _gameTranslator.Translate("TRY_TO_WIN_THE_CUP_ON_HIGHER_DIFFICULTY");
			}

			// The value 100 is shown only when the set length is not 12, 18 or 25, and in that
			// case no currency is credited. For example, a set length of 18 shows the amount for
			// the "normal" action and credits that same action.
			int victoryCurrencyAmount = 100;

			switch (setLength)
			{
				case 12:
					victoryCurrencyAmount =
						VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_short");
					// The amount is credited each time Start runs InitText, not once per
					// tournament.
					_virtualStoreAssets.AddVirtualCurrency("currency_from_turnament_victory_short");
					break;
				case 18:
					victoryCurrencyAmount =
						VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_normal");
					_virtualStoreAssets.AddVirtualCurrency("currency_from_turnament_victory_normal");
					break;
				case 25:
					victoryCurrencyAmount =
						VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_long");
					_virtualStoreAssets.AddVirtualCurrency("currency_from_turnament_victory_long");
					break;
			}
			
			var teamName = playerTeam.TeamTranslatedName().ToUpper();
			var teamFlag = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", playerTeam.FlagFileName);
			
			foreach (var textField in _winnerTeamName)
			{
				textField.text = teamName;
			}

			foreach (var image in _winnerTeamFlag)
			{
				image.sprite = teamFlag.Value;
			}

			foreach (var textField in _pointsCount)
			{
				textField.text = victoryCurrencyAmount.ToString();
			}

			foreach (var textField in _infoText)
			{
				textField.text = infoMessage;
			}

			foreach (var textField in _victoryText)
			{
				textField.text = victoryText;
			}
		}

		private void InitCupOnTournament()
		{
			var competitionType = _tournamentManager.TournamentData.CompetitionType;
			
			// CEV and CEVWomen share one cup, as do the two Nations Cup types. Any other
			// competition type leaves all three cup objects hidden.
			_levpCupObject.SetActive(competitionType == CompetitionType.CEV || competitionType == CompetitionType.CEVWomen);
			_nationsCupObject.SetActive(competitionType == CompetitionType.NationsCup || competitionType == CompetitionType.NationsCupWomen);
			_worldChampionships2018CupObject.SetActive(competitionType == CompetitionType.WorldChampionship2018);
		}

		private void AddAchievement()
		{
			var difficultyLevel = _tournamentManager.CompetitionInfo.DifficultyLevel;
			var stage = _tournamentManager.FinalMatch;
			var playerTeamId = _tournamentManager.CompetitionInfo.PlayerTeamId;
			// The set counts are mapped to the player's side. For example, if the player is the
			// first team and the result is 3 to 1, the player gets 3 and the other team 1. If the
			// player is the second team, the counts swap.
			var playerTeamWonSetsCount = stage.FirstTeamId == playerTeamId ? stage.FirstTeamWonSetsCount : stage.SecondTeamWonSetsCount;
			var otherTeamWonSetsCount = stage.FirstTeamId != playerTeamId ? stage.FirstTeamWonSetsCount : stage.SecondTeamWonSetsCount;
			var competitionType = _tournamentManager.CompetitionInfo.CompetitionType;
			var genderType = _tournamentManager.TeamsDataManager.GetTeam(playerTeamId).GenderType;


			// Two events are sent: one for finishing first, and one for finishing first with this
			// set score.
			var achievementInfo1st =
				AchievementInfo.CreateChampionshipPlace(competitionType, difficultyLevel, 1, genderType);
			_achievementsManager.OnAchievementEvent(achievementInfo1st);
			
			var achievementInfo1stScore =
				AchievementInfo.CreateChampionshipPlaceScore(competitionType, difficultyLevel, 1, playerTeamWonSetsCount, otherTeamWonSetsCount, genderType);
			_achievementsManager.OnAchievementEvent(achievementInfo1stScore);
		}

		private void OnBackButtonClick()
		{
			// The save is removed before the scene change event is published.
			_gameSaveManager.RemoveCurrentGame();
			Publish(new SceneChangeEvent(SceneName.MainMenu));
		}
	}
}
