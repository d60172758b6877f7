/*
 * Fills the set-score table of the finished match. It loads each team's flag sprite from Resources
 * and writes each set's points into two rows of Text fields, one row per team. All data comes from
 * the current game's result in the scene's GameSaveManager, re-read on every property access.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class AfterMatchSummarySetTable : MonoBehaviour
{
	public Image TeamAFlag;
	public Image TeamBFlag;
	
	/// <summary>
	/// Indexed by set number, so each array needs at least as many entries as there are sets in the
	/// history, or the loop throws.
	/// </summary>
	public Text[] SetsTeamA;
	public Text[] SetsTeamB;
	
	private GameSaveManager vrcGameSaveManager;
	
	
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
	
	private GameSaveMatchData Pr_MatchData
	{
		get
		{
			return Pr_GameSave.Pr_CurrentGame.Pr_Result;
		}
	}
	
	
	
	private GameSaveTeamInfo Pr_TeamFirst
	{
		get
		{
			return Pr_MatchData.GetTeamFirstInfo();
		}
	}

	private GameSaveTeamInfo Pr_TeamSecond
	{
		get
		{
			return Pr_MatchData.GetTeamSecondInfo();
		}
	}
	
	private void Start() 
	{	
		InitFlag();
		InitSets();
	}
	
	private void InitFlag()
	{		
		GameSaveTeamInfo vrlTeamFirst  = Pr_TeamFirst; 
		GameSaveTeamInfo vrlTeamSecond = Pr_TeamSecond;
		// The flag path is built from the team's flag file name; when no sprite exists there,
		// Resources.Load returns null and the Image is left without a sprite.
		Sprite vrlSpriteA = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamFirst.Pr_Team.Pr_FlagFileName));
		Sprite vrlSpriteB = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeamSecond.Pr_Team.Pr_FlagFileName));
		
		TeamAFlag.sprite = vrlSpriteA;
		TeamBFlag.sprite = vrlSpriteB;
	}
	
	private void InitSets()
	{
		List<GameRulesSetHistoryEntryNew> vrlSetsHistory = Pr_MatchData.Pr_RulesPoints.Pr_SetsHistory;
		
		GameSaveTeamInfo vrlTeamFirst  = Pr_TeamFirst; 
		GameSaveTeamInfo vrlTeamSecond = Pr_TeamSecond;
		
		// Each history entry stores the winner's and loser's points; a team gets the winner's
		// points when its id equals the set winner's id, otherwise the loser's. For example, a set
		// won 25–20 by the second team writes 20 for the first team and 25 for the second.
		for(int i = 0; i < vrlSetsHistory.Count; i++)
		{	
			GameRulesSetHistoryEntryNew vrlCurrentSetResult = vrlSetsHistory[i];
			
			int vrlSetResultForA = vrlTeamFirst.Pr_TeamId == vrlCurrentSetResult.Pr_TeamIdWonSet ? vrlCurrentSetResult.Pr_PointsTeamWon : vrlCurrentSetResult.Pr_PointsTeamLose;
			
			int vrlSetResultForB = vrlTeamSecond.Pr_TeamId == vrlCurrentSetResult.Pr_TeamIdWonSet ? vrlCurrentSetResult.Pr_PointsTeamWon : vrlCurrentSetResult.Pr_PointsTeamLose;
			
			SetsTeamA[i].text = vrlSetResultForA.ToString();
			SetsTeamB[i].text = vrlSetResultForB.ToString();
		}
	}
}
