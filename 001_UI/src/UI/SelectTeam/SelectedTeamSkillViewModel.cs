using System;
using Core.Attributes;
using MVVM;
using Rules;
using Saveable;
using Sounds;

namespace UI.SelectTeam
{
	/// <summary>
	/// Follows the team in focus (TeamChangedEvent): its ratings, its unlock price, and whether the choose button or the
	/// unlock button shows. In a quick match the team the player already took is marked: its choose button reads PLAYER1
	/// and cannot be clicked. In a tournament the focused team's statistics are put into the competition.
	/// </summary>
	[CoreRegister]
	public class SelectedTeamSkillViewModel : ViewModelBase
	{
		private const string CHOOSE_KEY = "WYBIERZ";
		private const string PLAYER_TEAM_KEY = "PLAYER1";

		private readonly VirtualStoreAssets _virtualStoreAssets;
		private readonly GameSaveManager _gameSaveManager;
		private readonly GameTranslator _gameTranslator;

		private TeamProduct _teamProduct;

		private TeamInfo _teamInfo { get; set; }
		private bool _chooseButtonVisibility { get; set; }
		private string _chooseButtonText { get; set; }
		private bool _canClickChooseButton { get; set; }
		private string _unlockPrice { get; set; }

		public SelectedTeamSkillViewModel(VirtualStoreAssets virtualStoreAssets, GameSaveManager gameSaveManager, GameTranslator gameTranslator)
		{
			_virtualStoreAssets = virtualStoreAssets;
			_gameSaveManager = gameSaveManager;
			_gameTranslator = gameTranslator;
		}

		[CoreRegisterEventHandler(typeof(TeamChangedEvent))]
		private void OnTeamChangedEvent(object sender, EventArgs arg)
		{
			_teamInfo = ((TeamChangedEvent)arg).TeamInfo;
			// Every shown team has a product; its lock decides between the choose and the unlock button.
			_teamProduct = _virtualStoreAssets.GetTeams().Find(t => t.Pr_Id == _teamInfo.Id);

			bool l_playerTeam = false;
			GameSaveCompetitionInfo l_competition = _gameSaveManager.CurrentCompetition.Value;
			if (l_competition.CompetitionType == CompetitionType.QuickMatch)
			{
				// While the opponent is chosen, the team already saved as the player's is the marked one.
				l_playerTeam = !l_competition.IsPlayerTeamSelectionStage() && _gameSaveManager.CurrentGame.Value.PlayerTeamId == _teamInfo.Id;
			}
			else
			{
				l_competition.TournamentSavedStatistics = new TournamentSavedStatistics();
				l_competition.TournamentSavedStatistics.SetStatistics(_teamInfo);
			}

			_canClickChooseButton = !l_playerTeam;
			_chooseButtonText = _gameTranslator.Translate(l_playerTeam ? PLAYER_TEAM_KEY : CHOOSE_KEY);
			_unlockPrice = _teamProduct.Pr_Price.ToString();
			_chooseButtonVisibility = !_teamProduct.Pr_IsLock;
			Refresh();
		}

		[CoreRegisterEventHandler(typeof(TeamUnlockedEvent))]
		private void OnTeamUnlockedEvent(object sender, EventArgs arg)
		{
			_chooseButtonVisibility = _teamProduct != null && !_teamProduct.Pr_IsLock;
			FireOnPropertyChanged(() => _chooseButtonVisibility);
		}

		public override void Refresh()
		{
			base.Refresh();
			FireOnPropertyChanged(() => _teamInfo);
			FireOnPropertyChanged(() => _unlockPrice);
			FireOnPropertyChanged(() => _chooseButtonText);
			FireOnPropertyChanged(() => _canClickChooseButton);
			FireOnPropertyChanged(() => _chooseButtonVisibility);
		}

		private void OnUnlockButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			Publish(new UnlockTeamEvent(_teamInfo, _teamProduct));
		}

		private void OnChooseButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			Publish(new TeamChooseEvent(_teamInfo));
		}
	}
}
