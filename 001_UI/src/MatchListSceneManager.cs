/*
 * Runs the tournament match-list scene. Awake reads the tournament and text managers from
 * SceneLoader parameters, and Start does nothing without a tournament manager. Otherwise Start
 * sets up the required MatchListManager, labels the play button and sets the stage title. It then
 * either shows a one-time game-over popup or checks for the quarterfinal achievement. The play
 * button either advances to the player's next match and refreshes the table, prepares the player's
 * match and opens BeforeMatchSummaryScene, or, once the stage is complete, fills the next stage
 * and loads the scene the tournament manager names.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

/// <summary>
/// Guarantees the MatchListManager that Start fetches with GetComponent on the same GameObject.
/// </summary>
[RequireComponent(typeof(MatchListManager))]
public class MatchListSceneManager : MonoBehaviour
{
	public TopBarScript TopBar;
	public DialogTwoButtonsController GameOverPopup;
	public GameObject GlobalLock;
	
	private TournamentManager 		vrcTournamentManager = null;
	private TextManager 			vrcTextManager 		 = null;
	private MatchListManager 		vrcViewManager 		 = null;
	
	private GameSaveManager 		Pr_GameSave
	{
		get;
		set;
	} 
	
	/// <summary>
	/// Searches the scene on every access; nothing is cached.
	/// </summary>
	public TeamsDataManager 		Pr_TeamsDataManager
	{
		get
		{
			return FindObjectOfType<TeamsDataManager>();
		}
	}
	
	
	private void Awake()
	{		
		// Without parameters both managers stay null and Start returns at once.
		if(SceneLoader.HasParams())
		{
			vrcTournamentManager 	= (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
			vrcTextManager	 		= (TextManager)		 SceneLoader.GetParams("keyTextManager");
		}
	}
	
	private void Start() 
	{
		if(vrcTournamentManager == null)
			return;

		Pr_GameSave = FindObjectOfType<GameSaveManager>();

		vrcViewManager = GetComponent<MatchListManager>();
		if(vrcViewManager != null)
		{
			vrcViewManager.Init(vrcTournamentManager);
		}
		
		RefreshPlayButton();
		
		SetTitle();
		
		
		bool vrlIsGameOver = CheckGameOver();

		// CheckGameOver returns true only when the popup is shown during this start, so on later
		// visits after game over the achievement check still runs.
		if(!vrlIsGameOver)
			AddAchievment();
	}
	
	private void SetTitle()
	{
		int vrlCurrentStageId        = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStageId();
		TournamentStage vrlStageData = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.GetStageById(vrlCurrentStageId);

		TopBar.SetTitleTranslationLabel(vrlStageData.Pr_NameTag);
	}
	

	private void AddAchievment()
	{
		TournamentStageSaved vrlTournamentStageSaved = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();
		TournamentStage      vrlStageData            = vrcTournamentManager.Pr_TournamentData.GetStageById(vrlTournamentStageSaved.Pr_StageId);

		// Sent on every start where the current stage is the quarterfinals and the player's team
		// appears in one of its matches.
		if(vrlStageData.Pr_Phase == En_TournamentPhase.Quarterfinals)
		{
			long vrlPlayerId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
			List<TournamentMatchDaySaved> vrlSavedMatches = vrlTournamentStageSaved.GetAllMatchesInStage();
			TournamentMatchDaySaved vrlPlayerMatch = vrlSavedMatches.Find(x => x.IsContainsParticipant(vrlPlayerId));

			if(vrlPlayerMatch != null)
			{
				En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
				En_TeamCompetitionType vrlTeamCompetitionType =  vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
				
				AchievementInfo vrlAchievementInfo = AchievementInfo.CreatePromotionToQuaterfinal(vrlTeamCompetitionType, vrlDifficulty);
				AchievementsManager.AchievementEvent(vrlAchievementInfo);
			}

		}
	}
	
	private bool CheckGameOver()
	{
		bool vrlIsGameOver = vrcTournamentManager.IsGameOver();
		// true means the popup has not been shown yet; the flag is set before showing it, so the
		// popup appears only once while that flag stays set.
		bool vrlPopupVisible = !vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed;
			
		if(vrlIsGameOver)																
		{
			if(vrlPopupVisible)
			{
				En_DifficultyLevel vrlDifficulty = vrcTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;
				ReportGameOver(vrlDifficulty);

				vrcTournamentManager.Pr_CompetitionInfo.Pr_GameOverPopupHasBeenShowed = true;

				GameOverPopup.SetDialogVisible(true);
				// The LEFT button removes the current game and loads the main menu; any other
				// button only hides the popup.
				GameOverPopup.Ev_Buttons += delegate(DialogBase vrpScript, En_DialogButtons vrpButtons)
				{
					GameOverPopup.SetDialogVisible(false);
					if(vrpButtons == En_DialogButtons.LEFT)
					{
						vrcTournamentManager.Pr_SaveManger.RemoveCurrentGame();
						SceneLoader.LoadScene("MainMenuScene");
					}
				};
			}
		}

		return vrlIsGameOver && vrlPopupVisible;
	}
	
	
	private void Update() 
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// While the popup is visible, Escape only plays the click sound; otherwise it locks
			// input and fires the top bar's back event.
			if(GameOverPopup.IsVisible())
			{
				MenuSoundManager.PlayBtnClick();
				return;
			}

			LockClick();
			TopBar.OnBackButtonClickedEventFromGUI();
		}
	}
	

	// Button Events
	public void OnPlayBtnClick()
	{
		TournamentStageSaved vrlCurrentTournamentStage = vrcTournamentManager.Pr_TorunamentSaved.GetCurrentStage();
		bool vrlIsStageCompleted = vrlCurrentTournamentStage.CheckIfStageCompleted();
							   
		if(vrlIsStageCompleted == false)
		{
			// A non-empty result reloads those rows, saves the competition and relabels the
			// button, keeping the player on this scene. An empty result rechecks the stage; if it
			// is still incomplete, the player's own match is next and is prepared and opened.
			List<TournamentMatchDaySaved> vrlClosestMatchList = vrcTournamentManager.ProceedToClosestPlayerMatch();

			if(vrlClosestMatchList.Count == 0)
			{
				vrlIsStageCompleted =vrlCurrentTournamentStage.CheckIfStageCompleted();
				if(vrlIsStageCompleted == false)
				{
					LockClick();
					CreateNewMatch();
					GoToNextScene();
					return;
				}
			}
			else
			{
				vrcViewManager.ReloadTableData(vrlClosestMatchList);
				vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Save();
				RefreshPlayButton();
				return;
			}
		}

		// Reached when the stage is complete, whether at first or after proceeding returned no
		// matches.
		LockClick();

		int vrlNextStageId = vrcTournamentManager.Pr_TournamentData.GetNextStageId(vrlCurrentTournamentStage.Pr_StageId);
		vrcTournamentManager.FillWithTeamsForNextStage(vrlNextStageId);

		string vrlNextSceneName = vrcTournamentManager.GetNextSceneName();

		SceneLoader.LoadScene(vrlNextSceneName);
	}

	private void RefreshPlayButton()
	{
		// Shows "GRAJ" when the tournament is ready to play and "DALEJ" otherwise.
		bool vrlIsReadyToPlay = vrcTournamentManager.IsReadyToPlay();
		if(vrlIsReadyToPlay)
		{
			TopBar.SetGreenButtonTranslationLabel("GRAJ");
		}
		else
		{
			TopBar.SetGreenButtonTranslationLabel("DALEJ");
		}
	}
	
	private void CreateNewMatch()
	{
		// An existing current game is reused; a new one is created only when none exists.
		if(vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame == null)
		{
			vrcTournamentManager.Pr_SaveManger.CreateMatchForCurrentCompetition();
		}
		
		GameSaveMatchData vrlGameResult = vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Pr_Result;
		long vrlPlayerTeamId = vrcTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
		
		TournamentMatchDaySaved vrlFirstunPlayedMatch = vrcTournamentManager.GetFirstUnplayedMatch(vrlPlayerTeamId);
		
		TournamentMatchDay vrlMatch = vrcTournamentManager.Pr_TournamentData.GetMatchById(vrlFirstunPlayedMatch.Pr_MatchId);
		
		// true when the player's team is the second team of the match.
		bool vrlPlayerNotInTeamFirst = vrlFirstunPlayedMatch.Pr_TeamFirstId != vrlPlayerTeamId;
		
		En_TeamCompetitionType vrlSelectedCompetitionType = vrcTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
		// Setup is skipped when coming back from BeforeMatchSummaryScene, keeping the existing
		// match setup. The marker is then removed so the next entry sets the match up again, and
		// the game is saved in either case.
		if(SceneLoader.ContainsParam("keyBackFromBeforeMatchScene") == false)
		{
			vrlGameResult.InitBeforeMatchSceneFromTournament(vrlMatch.Pr_MatchId,
															 vrlFirstunPlayedMatch.Pr_TeamFirstId,
														     vrlFirstunPlayedMatch.Pr_TeamSecondId,
														     vrlPlayerTeamId,
														     vrlPlayerNotInTeamFirst,
														     vrlSelectedCompetitionType,
															 vrlMatch.Pr_StadiumId,
															 1,
															 Pr_TeamsDataManager,
														     vrcTournamentManager.Pr_SaveManger.Pr_CurrentCompetition.Pr_Result.Pr_Tournament);

		}
		SceneLoader.RemoveParam("keyBackFromBeforeMatchScene");
		vrcTournamentManager.Pr_SaveManger.Pr_CurrentGame.Save();
	}
	
	private void GoToNextScene()
	{
		SceneLoader.LoadScene("BeforeMatchSummaryScene", "keyLastSceneName", "MatchListScene");
	}

	private void LockClick()
	{
		GlobalLock.SetActive(true);
	}
	
	private void ReportGameOver(En_DifficultyLevel vrpDifficulty)
	{
		string vrlDifficulty = string.Empty;
		switch(vrpDifficulty)
		{
		case En_DifficultyLevel.EASY:
			vrlDifficulty = GAHelper.LabelEasy;
			break;
		case En_DifficultyLevel.NORMAL:
			vrlDifficulty = GAHelper.LabelNormal;
			break;
		case En_DifficultyLevel.HARD:
			vrlDifficulty = GAHelper.LabelHard;
			break;
		}
		string vrlAction = GAHelper.ActionTournamentGameOver + " " + vrlDifficulty;							   
		// Game over is always reported with the playoffs-defeat label.
		GAHelper.ReportEvent(GAHelper.CategoryGameStats, vrlAction, GAHelper.LabelDefeatPlayoffs);
	}
}
