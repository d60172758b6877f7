/*
 * Extends PromotionManager to fill the match list with every match of the tournament's current
 * stage. It scrolls to the first unplayed match both after the first setup and after each table
 * reload.
 */
using System.Collections.Generic;
using UnityEngine;
public class MatchListManager : PromotionManager
{
	public MatchList MatchList;
	public GameObject Content;
	
	public MatchListManager()
	{
		
	}
	
	public override void Init(TournamentManager vrpTournamentManager)
	{
		base.Init(vrpTournamentManager);

		InitTable();
	}
	
	private void InitTable()
	{
		if(MatchList != null)
		{
			List<TournamentMatchDaySaved> vrlMatches = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage().GetAllMatchesInStage();
			MatchList.Init(vrlMatches, this);


			// true marks the call from initial setup.
			ScrollToFirstUnplayedMatch(true);
		}
	}
	
	public override void ReloadTableData(List<TournamentMatchDaySaved> vrpMatchesToReload)
	{
		base.ReloadTableData(vrpMatchesToReload);
		
		ScrollToFirstUnplayedMatch(false);
	}
	
	public void ScrollToFirstUnplayedMatch(bool fromInit)
	{
		Rect rectContent = Content.transform.GetComponent<RectTransform>().rect;
		// Scrolls only when the content is taller than the list's own rect, that is, when the list
		// can actually scroll.
		if(rectContent.height > MatchList.transform.GetComponent<RectTransform>().rect.height)
		{
			TournamentMatchDaySaved vrlFirstUnplayedMatch = Pr_TournamentManager.GetFirstUnplayedMatch();
			MatchList.ScrollToFirstUnplayedMatch(vrlFirstUnplayedMatch, fromInit);
		}
	}
}
