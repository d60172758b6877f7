/*
 * Draws one save-slot row in the load menu and handles its buttons. Initialize must be called
 * after OnAwake. With no save, the row shows the new-game label and hides the remove button and
 * the save part. With a save, it loads the competition info and fills in the team, title, save
 * date, difficulty and gender. The flag arrives later: all sprites in the "flags" bundle load
 * asynchronously, and OnFlagsLoaded picks the one whose name matches the team's flag file.
 * Clicking the slot publishes either a resume event or a gender-select event. Remove asks for
 * confirmation first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Core;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Core.Reflection;
using Development.Logging;
using Localization;
using Rules;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using TeamsAndContenders.Single;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu.LoadingSavedGames
{
	public class SavedGameRecord : CoreBehaviour
	{
		[SerializeField] private Text _slotTitle;

		[SerializeField] private Text _competitionNameLabel;

		[SerializeField] private Text _saveTimeLabel;

		[SerializeField] private Text _difficultyLevelAndGenderLabel;

		[SerializeField] private Text _teamNameLabel;

		[SerializeField] private Text _newGameLabel;

		[SerializeField] private Image _teamFlag;

		[SerializeField] private Button _removeButton;

		[SerializeField] private Button _thisSlotButton;

		[SerializeField] private Transform _saveButtonTransform;

		[SerializeField] private Transform _newGameButtonTransform;
		
		private GameSaveInfo _saveInfo;

		private Match.MatchType _matchType;

		private int _slotId;
		
		[CoreInject] private GameTranslator _gameTranslator;

		[CoreInject] private GameSaveManager _gameSaveManager;
		
		[CoreInject] private TeamsDataManager _teamsDataManager;
		
		[CoreInject] private AssetBundleManager _assetBundleManager;
		
		/// <summary>
		/// Holds the whole list of flag assets from the bundle. It is assigned only when loading
		/// finishes and may still be null at disposal, which AfterDispose allows for.
		/// </summary>
		[Dispose] private List<SmartAsset<Sprite>> _flags;

		private TeamInfo _thisTeam;
		
		protected override void OnAwake()
		{
			base.OnAwake();
			_removeButton.onClick.AddListener(OnRemoveButtonClick);
			_thisSlotButton.onClick.AddListener(OnSlotButtonClick);
		}

		public void Initialize(int slot, GameSaveInfo saveInfo, Match.MatchType matchType)
		{
			_slotId = slot;
			_saveInfo = saveInfo;
			_matchType = matchType;
			// Slots are shown 1-based, so slot 0 appears as "SLOT 1".
			_slotTitle.text = string.Format("SLOT {0}", slot + 1);
				
			if (saveInfo == null)
			{
				_newGameLabel.text = GetNewGameText(matchType);
				_removeButton.gameObject.SetActive(false);
				_saveButtonTransform.gameObject.SetActive(false);
				_newGameButtonTransform.gameObject.SetActive(true);
			}
			else
			{
				var competitionInfo = (GameSaveCompetitionInfo)_gameSaveManager.LoadCompetition(saveInfo);
				
				// DateCreated is read as ticks. The new DateTime has unspecified kind, which
				// ToLocalTime treats as UTC when converting.
				var date = new System.DateTime(saveInfo.DateCreated);
				System.DateTime localDate = date.ToLocalTime();
				var team = _teamsDataManager.GetTeam(competitionInfo.PlayerTeamId);

				// If the team id is unknown, _thisTeam stays unset, no flags are loaded, and both
				// the flag and the name are hidden.
				if (team != null)
				{
					_thisTeam = team;
					
					// Only two names exist: any language other than English gets the Polish name.
					_teamNameLabel.text = LanguagesManager.CurrentLanguage == GameLanguage.ENG
						? team.EnglishName.ToUpper()
						: team.PolishName.ToUpper();

					StartCoroutine(_assetBundleManager.GetAllAssetsFromBundleAsync<Sprite>("flags", OnFlagsLoaded));
				}
				
				_teamFlag.gameObject.SetActive(team != null);
				_teamNameLabel.gameObject.SetActive(team != null);
				
				_competitionNameLabel.text = GetTitle(competitionInfo);
				

				// The "/" in the pattern is replaced by the chosen culture's own date separator,
				// so the separator can differ between "pl" and "en-US".
				var langLocale = LanguagesManager.CurrentLanguage == GameLanguage.PL ? "pl" : "en-US";
				CoreLogger.Log(this, "LOCALE " + langLocale, LogLevel.EditorInfo);
				_saveTimeLabel.text = localDate.ToString("dd/MM/yyyy", CultureInfo.CreateSpecificCulture(langLocale)); 
				var difficultyLevel = GetDifficultyLevelValue(competitionInfo.DifficultyLevel);

				// For example, a translation "HARD" is lowercased to "hard" and then passed
				// through FirstCharToUpper.
				difficultyLevel = difficultyLevel.ToLower().FirstCharToUpper();

				var gender = _gameTranslator.Translate(saveInfo.GenderType == Gender.GenderType.MEN
					? "GENDER_MALE_S"
					: "GENDER_FEMALE_S");

				_difficultyLevelAndGenderLabel.text = $"{difficultyLevel}, {gender}";
				
				_removeButton.gameObject.SetActive(true);
			}
		}

		private string GetDifficultyLevelValue(DifficultyLevel difficultyLevel)
		{
			return _gameTranslator.Translate(difficultyLevel.ToString().ToUpper());
		}

		private string GetTitle(GameSaveCompetitionInfo saveInfo)
		{
			var isPolish = LanguagesManager.CurrentLanguage == GameLanguage.PL;
				
			// A quick match is titled "Player - Opponent" in the current language. It falls back
			// to the competition tag when there is no opponent id or either team is unknown.
			// Tournament saves always use the competition tag.
			if (_matchType == Match.MatchType.QuickMatch)
			{
				var teamId = saveInfo.PlayerTeamId;
				var opponentId = saveInfo.OpponentTeamId;

				if (opponentId == null)
				{
					return _gameTranslator.Translate(saveInfo.CompetitionType.GetCompetitionDisplayTag());
				}
				
				var playerTeam =_teamsDataManager.GetTeam(teamId);
				var opponentTeam = _teamsDataManager.GetTeam((int)opponentId);

				if (playerTeam == null || opponentTeam == null)
				{
					return _gameTranslator.Translate(saveInfo.CompetitionType.GetCompetitionDisplayTag());
				}

				return isPolish
					? playerTeam.PolishName + " - " + opponentTeam.PolishName
					: playerTeam.EnglishName + " - " + opponentTeam.EnglishName;
			}

			return _gameTranslator.Translate(saveInfo.CompetitionType.GetCompetitionDisplayTag());
		}

		private void OnFlagsLoaded(List<SmartAsset<Sprite>> flags)
		{
			_flags = flags;
			// The flag is matched by sprite name against the team's flag file name. If nothing
			// matches, ?. leaves the sprite null.
			_teamFlag.sprite = _flags.FirstOrDefault(f => f.Value.name == _thisTeam.FlagFileName)?.Value;
		}

		protected override void AfterDispose()
		{
			base.AfterDispose();

			// Every loaded flag asset is disposed, not only the one shown. Null entries and a list
			// that never loaded are skipped.
			_flags?.ForEach(e => e?.Dispose());
		}

		private string GetNewGameText(Match.MatchType matchType)
		{
			return matchType == Match.MatchType.QuickMatch
				? _gameTranslator.Translate("COMPETITION_LOAD_NEW_QUICK_MATCH")
				: _gameTranslator.Translate("COMPETITION_LOAD_NEW_TOURNAMENT");
		}
		
		private void OnRemoveButtonClick()
		{
			CoreGameEventsManager.Publish<ButtonClickEvent>(this, new ButtonClickEvent(true));
			ShowRemovePopup();
		}

		private void OnSlotButtonClick()
		{
			CoreGameEventsManager.Publish<ButtonClickEvent>(this, new ButtonClickEvent(true));
			// A filled slot resumes its save. An empty slot opens gender selection, passing this
			// slot's match type and id.
			if (_saveInfo != null)
			{
				CoreGameEventsManager.Publish<UI.MainMenu.LoadingSavedGames.ResumeGameEvent>(
					this,
					new UI.MainMenu.LoadingSavedGames.ResumeGameEvent(_saveInfo));	
			}
			else
			{
				CoreGameEventsManager.Publish<Gender.ShowGenderSelectViewEvent>(
					this,
					new Gender.ShowGenderSelectViewEvent(_matchType, _slotId, false));	
			}
		}
		
		private void ShowRemovePopup()
		{
			// The popup offers positive and negative choices. Only a positive result leads to
			// removal.
			Publish(new ShowPopupEvent(PopupOptions.PositiveNegative, null, "COMPETITION_LOAD_REMOVE_CONFIRM_MSG",
				OnShowRemovePopupResult, true, PopupSize.W600H400));
		}

		private void OnShowRemovePopupResult(PopupResult result)
		{
			if (result.ResultType == PopupResultType.Positive)
			{
				// The row's own GameObject is passed along, so the event's handler receives both
				// the save and the row that showed it.
				Publish(new RemoveSavedGameEvent(_saveInfo, gameObject));
			}
		}
		
		public class RemoveSavedGameEvent : CoreGameEvent
		{
			public GameObject Object { get; }
			public GameSaveInfo SaveInfo { get; }

			public RemoveSavedGameEvent(GameSaveInfo saveInfo, GameObject obj)
			{
				SaveInfo = saveInfo;
				Object = obj;
			}			
		}
	}
}
