/*
 * Runs the after-match summary screen for the match stored as the current game in the scene's
 * GameSaveManager. On Start it plays menu music, fills the two team panels, and sets the title and
 * match label. It then sends analytics events for the result and, when the tournament's current
 * stage is the final, for the finishing place and a third-place achievement. Next, Back and Escape
 * all remove the in-progress match save and save the competition. They then either return to the
 * menu or load the scene the tournament manager names, clearing the current game in both paths.
 * The tournament and text managers are read from SceneLoader parameters, so they must be stored
 * under their keys before this scene runs.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class AfterMatchSummaryManager : MonoBehaviour
{
	public TopBarScript TopBar;
	public Text MatchNameText;
	public GameObject LockObj;
	public TeamPanelScript TeamLeft;
	public TeamPanelScript TeamRight;
	
	
	/// <summary>
	/// Cache for the scene's GameSaveManager, filled on first access through Pr_GameSave.
	/// </summary>
	private GameSaveManager vrcGameSaveManager;
	
	
	/// <summary>
	/// Searches the scene with FindObjectOfType only while the cache is null, so after the first
	/// successful lookup the same instance is reused; if none exists it searches again on every
	/// access and returns null.
	/// </summary>
	private GameSaveManager 		Pr_GameSave
	{
		get
		{
			if(vrcGameSaveManager == null)
			{
				vrcGameSaveManager = FindObjectOfType<GameSaveManager>();
			}
			
			return vrcGameSaveManager;
		}
	}
	
	/// <summary>
	/// Reads the current game's result afresh on every access, so it must not be used after
	/// OnNextButtonClick has set Pr_CurrentGame to null.
	/// </summary>
	public GameSaveMatchData Pr_MatchData
	{
		get
		{
			return Pr_GameSave.Pr_CurrentGame.Pr_Result;
		}
	}
	
	private void Start() 
	{
		BackgroundMusic.PlayMenu();
		
		InitTeams();
		InitTitleAndMatchName();
		// The analytics calls sit in Start, so every start of this scene sends the result events
		// again.
		CheckForPlayerVictoryOrDefeat();
		CheckIfRequireReportTournamentPlace();
	}
	
	private void InitTeams()
	{
		GameSaveMatchData vrlMatchData = Pr_GameSave.Pr_CurrentGame.Pr_Result;
		
		GameSaveTeamInfo vrlLeftGameSaveTeamInfo  = vrlMatchData.GetTeamFirstInfo();
		GameSaveTeamInfo vrlRightGameSaveTeamInfo = vrlMatchData.GetTeamSecondInfo();
		
		// The second argument marks the panel that shows the player's team, found by comparing
		// each team id with the match's player team id.
		TeamLeft.SetGameSaveTeamInfo (vrlLeftGameSaveTeamInfo, vrlLeftGameSaveTeamInfo.Pr_TeamId == vrlMatchData.Pr_PlayerTeamId);
		TeamRight.SetGameSaveTeamInfo(vrlRightGameSaveTeamInfo, vrlRightGameSaveTeamInfo.Pr_TeamId == vrlMatchData.Pr_PlayerTeamId);
	}
	
	/// <summary>
	/// The result is read only from Pr_SetsTeamDown: the player counts as the winner exactly when
	/// that side has three sets, and any other count is reported as a loss.
	/// </summary>
	private bool GetIsPlayerVictorius()
	{
		return  Pr_MatchData.Pr_RulesPoints.Pr_SetsTeamDown == 3;
	}

	private void CheckForPlayerVictoryOrDefeat()
	{
		// The absolute value drops the sign, so 3 sets to 1 and 1 set to 3 both give a difference
		// of 2, which is sent as the event value.
		int vrlDifferenceScore = Mathf.Abs(Pr_MatchData.Pr_RulesPoints.Pr_SetsTeamDown - 
											Pr_MatchData.Pr_RulesPoints.Pr_SetsTeamUp);
		En_DifficultyLevel vrlDifficulty = Pr_MatchData.Pr_RulesInfo.Pr_MatchDifficulty;
		if(GetIsPlayerVictorius())
		{
			ReportWinMatch(vrlDifficulty, vrlDifferenceScore);
		}
		else
		{
			ReportLostMatch(vrlDifficulty, vrlDifferenceScore);
		}
	}
	
	private void CheckIfRequireReportTournamentPlace()
	{
		En_TeamCompetitionType     vrlCompetitionType      = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType;
		En_DifficultyLevel         vrlDifficulty           = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Difficulty;
		
		if(vrlCompetitionType == En_TeamCompetitionType.Tournament)
		{
			int                        vrlCurrentStageId       = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStageId();
			TournamentStage            vrlCurrentStageData     = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.GetStageById(vrlCurrentStageId);
			
			
			// Place and achievement reporting run only while the current stage is the final phase,
			// the stage that holds both the third-place match and the final.
			if(vrlCurrentStageData.Pr_Phase == En_TournamentPhase.Final)
			{
				ReportTournamentPlace(vrlDifficulty);
				ReportAchievement();
			}
		}
	}
	
	// Button Events
	public void OnStatsButtonClick()
	{
		MenuSoundManager.PlayBtnClick();
		
		// Stores this scene's name under keyLastSceneName when opening the stats scene.
		SceneLoader.LoadScene("StatsScene","keyLastSceneName", "AfterMatchSummaryScene");
	}
	
	private void InitTitleAndMatchName()
	{
		// Quick matches get a fixed title label and an empty match name; other competitions take
		// the title from the current stage's name tag.
		if(Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch)
		{
			TopBar.SetTitleTranslationLabel("SZYBKI MECZ");
			TopBar.UpdateLayout();
			MatchNameText.text = string.Empty;
		}
		else
		{
			int vrlCurrentStageId        = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStageId();
			TournamentStage vrlStageData = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.GetStageById(vrlCurrentStageId);

			TopBar.SetTitleTranslationLabel(vrlStageData.Pr_NameTag);
			
			string vrlMatchName = string.Empty;
			TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
			// Group and round phases name the match after the group containing this match id,
			// playoffs and quarterfinals leave the name empty, and semifinals and the final pick a
			// label by the match's position in date order.
			switch(vrlStageData.Pr_Phase)
			{
			case En_TournamentPhase.Group:
			case En_TournamentPhase.RoundFirst:
			case En_TournamentPhase.RoundSecond:
			case En_TournamentPhase.RoundThird:
				vrlMatchName = vrlTextManager.Get("Grupa") + " " + Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.FindGroupByMatchId(Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_MatchId).Pr_GroupName;
				break;
				
			case En_TournamentPhase.Playoffs:
			case En_TournamentPhase.Quarterfinals:
				break;
				
			case En_TournamentPhase.Semifinals:
				List<TournamentMatchDay> vrlMds = vrlStageData.GetMatchesSortedByDateTime();
				// Only index 0, the earliest match by date, gets "PÓŁFINAŁ 1"; any other index,
				// including -1 when the match id is not found, gets "PÓŁFINAŁ 2".
				int vrlIndex = vrlMds.FindIndex(vrlMatch => vrlMatch.Pr_MatchId == Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_MatchId);
				vrlMatchName = vrlIndex == 0 ? vrlTextManager.Get("PÓŁFINAŁ 1") : vrlTextManager.Get("PÓŁFINAŁ 2");
				break;
			case En_TournamentPhase.Final:
				List<TournamentMatchDay> vrlMdsSortedByDateTime = vrlStageData.GetMatchesSortedByDateTime();
				int vrlIndexFinal = vrlMdsSortedByDateTime.FindIndex(vrlMatch => vrlMatch.Pr_MatchId == Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_MatchId);
				// The earliest match of the final stage is labelled as the third-place match and
				// any later one as the final, so this relies on the third-place match being
				// scheduled first.
				vrlMatchName = vrlIndexFinal == 0 ? vrlTextManager.Get("3PLACEMATCH") : vrlTextManager.Get("FINAŁ");
				break;
			}

			MatchNameText.text = vrlMatchName.ToUpper();

		}
	}
	
	private void Update() 
	{
		// Escape behaves like the Next button rather than Back, and plays the click sound itself.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			MenuSoundManager.PlayBtnClick();
			OnNextButtonClick();
		}
	}

	public void OnBackButtonClick()
	{
		// Back runs the same saving and cleanup as Next and only forces the menu branch.
		OnNextButtonClick(vrpBackToMenu:true);
	}
	
	public void OnNextButtonClick(bool vrpBackToMenu = false)
	{
		// The lock is turned on at the start of this call and off at its end.
		LockObj.SetActive(true);
		
		// The in-progress match save is removed and the competition saved before branching, so
		// both quick matches and tournaments persist without it.
		Pr_GameSave.RemoveSavedMatchForCurrentCompetiton();

		Pr_GameSave.Pr_CurrentCompetition.Save();
		
		string vrlSceneToLoad = "TableScene";
		// A quick match always ends at the menu: its current game is removed and vrpBackToMenu is
		// forced true whatever the caller passed.
		if(Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch)
		{
			Pr_GameSave.RemoveCurrentGame();
			vrpBackToMenu = true;
			
		}
		else
		{
			// For a tournament the game is removed only if the player lost the final, and the next
			// scene name comes from the tournament manager.
			RemoveTournamentIfRequire();

			TournamentManager vrlTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
			vrlSceneToLoad = vrlTournamentManager.GetNextSceneName();
		}
		
		if(vrpBackToMenu)
		{
			// The return to the menu is left to the top bar's back handler; the current game is
			// cleared in both branches.
			TopBar.OnBackButtonClicked();
			
			Pr_GameSave.Pr_CurrentGame = null;
		}
		else
		{
			// The keyLastSceneName entry is dropped so the next scene starts without one.
			SceneLoader.RemoveParam("keyLastSceneName");
			SceneLoader.LoadScene(vrlSceneToLoad);
			
			Pr_GameSave.Pr_CurrentGame = null;
		}
		
		LockObj.SetActive(false);
	}
	
	/// <summary>
	/// Returns early when save data is missing, for quick matches, or for any stage other than the
	/// final. Otherwise it removes the current game when the player's team took part in the final
	/// match and did not win it.
	/// </summary>
	private void RemoveTournamentIfRequire()
	{
		if(Pr_GameSave == null || Pr_GameSave.Pr_CurrentCompetition == null || Pr_GameSave.Pr_CurrentCompetition.Pr_Result == null)
			return;

		if(Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_CompetitionType == En_TeamCompetitionType.QuickMatch)
			return;

		TournamentManager vrlTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
		
		TournamentMatchDaySaved vrlPlayerFinalMatch = vrlTournamentManager.GetFinalMatch();

		long vrlPlayerTeamId = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_PlayerTeamId;

		int                        vrlCurrentStageId       = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.GetCurrentStageId();
		TournamentStage            vrlCurrentStageData     = Pr_GameSave.Pr_CurrentCompetition.Pr_Result.Pr_Tournament.Pr_Tournament.GetStageById(vrlCurrentStageId);

		if(vrlCurrentStageData.Pr_Phase != En_TournamentPhase.Final)
		{
			return;
		}
			
		if(vrlPlayerFinalMatch.IsContainsParticipant(vrlPlayerTeamId) && vrlPlayerFinalMatch.IsWinMatch(vrlPlayerTeamId) == false)
		{
			Pr_GameSave.RemoveCurrentGame();
		}
	}
	
	private void ReportWinMatch(En_DifficultyLevel vrpDifficulty, int vrpDifferenceScore)
	{
		string vrlDifficulty = string.Empty;
		// Maps the difficulty to its analytics label; a value outside the three cases leaves the
		// label empty.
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
		GAHelper.ReportEvent(GAHelper.CategoryGameStats, GAHelper.ActionWinMatch, vrlDifficulty, vrpDifferenceScore);
	}
	
	private void ReportLostMatch(En_DifficultyLevel vrpDifficulty, int vrpDifferenceScore)
	{
		string vrlDifficulty = string.Empty;
		// Same label mapping as ReportWinMatch, but sent with the lost-match action.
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
		GAHelper.ReportEvent(GAHelper.CategoryGameStats, GAHelper.ActionLostMatch, vrlDifficulty, vrpDifferenceScore);
	}
	
	private void ReportTournamentPlace(En_DifficultyLevel vrpDifficulty)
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
		
		// The action is the tournament-game-over action, a space and the difficulty label.
		string vrlAction = GAHelper.ActionTournamentGameOver + " " + vrlDifficulty;
		string vrlPlace = string.Empty;
		
		TournamentManager vrlTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");

		// Nothing is reported when the tournament manager reports game over.
		if(vrlTournamentManager.IsGameOver())
		{
			return;
		}

		long vrlPlayerTeamId = vrlTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
		
		TournamentMatchDaySaved vrlFinalMatch    = vrlTournamentManager.GetFinalMatch();
		TournamentMatchDaySaved vrlThirdPlaceMatch = vrlTournamentManager.GetThirdPlaceMatch();
		
		bool vrlIsPlayerInThirdPlace = vrlThirdPlaceMatch.IsContainsParticipant(vrlPlayerTeamId);
		bool vrlIsPlayerInFinalMatch = vrlFinalMatch.IsContainsParticipant(vrlPlayerTeamId);
		
		// The third-place match is checked first, a loss reporting fourth and a win third;
		// otherwise a completed final reports second or first. If neither applies, the event is
		// still sent with an empty place.
		if(vrlIsPlayerInThirdPlace && vrlThirdPlaceMatch.Pr_MatchCompleted)
		{
			vrlPlace = vrlThirdPlaceMatch.IsWinMatch(vrlPlayerTeamId) == false ? GAHelper.LabelFourthPlace : GAHelper.LabelThirdPlace;
		}
		else
		if(vrlIsPlayerInFinalMatch && vrlFinalMatch.Pr_MatchCompleted)
		{
			vrlPlace = vrlFinalMatch.IsWinMatch(vrlPlayerTeamId) == false ? GAHelper.LabelSecondPlace : GAHelper.LabelFirstPlace;
		}
		
		GAHelper.ReportEvent(GAHelper.CategoryGameStats, vrlAction, vrlPlace);		
	}
	
	/// <summary>
	/// Sends the championship-place achievement with place 3 only when the tournament is not game
	/// over and the player won a completed third-place match.
	/// </summary>
	private void ReportAchievement()
	{
		TournamentManager vrlTournamentManager = (TournamentManager)SceneLoader.GetParams("keyTournamentManager");
		if(vrlTournamentManager.IsGameOver())
		{
			return;
		}
		
		long                     vrlPlayerTeamId          = vrlTournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
		En_DifficultyLevel       vrlDifficulty            = vrlTournamentManager.Pr_CompetitionInfo.Pr_Difficulty;

		TournamentMatchDaySaved vrlThirdPlaceMatch = vrlTournamentManager.GetThirdPlaceMatch();
		bool                     vrlIsPlayerInThirdPlace  = vrlThirdPlaceMatch.IsContainsParticipant(vrlPlayerTeamId);
		
		if(vrlIsPlayerInThirdPlace && vrlThirdPlaceMatch.Pr_MatchCompleted && vrlThirdPlaceMatch.IsWinMatch(vrlPlayerTeamId))
		{
			En_TeamCompetitionType vrlTeamCompetitionType =  vrlTournamentManager.Pr_CompetitionInfo.Pr_CompetitionType;
			
			AchievementInfo vrlAchievementInfo = AchievementInfo.CreateChampionshipPlace(vrlTeamCompetitionType, vrlDifficulty, 3);
			AchievementsManager.AchievementEvent(vrlAchievementInfo);
		}
	}
}
