/*
 * Presents a play-off stage in two views. One is a match list for the current stage; the other is
 * a grid showing the previous stage's teams that went straight through and those that entered the
 * play-offs. Pr_TournamentManager, set by the inherited Init, must be assigned before either Show
 * method runs. ShowGrid rebuilds its slot lists from the scene hierarchy each time and fills them
 * in hierarchy order, and each Show method switches one view on and the other off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Klasa realizujaca logike dla tabeli z lista meczow
/// </summary>
public class PlayoffsManager : PromotionManager
{
    #region SerializeFields
    public GameObject ListObj;
    public GameObject GridObj;
    public GameObject DirectPromoContent;
    public GameObject PlayoffsContent;
    #endregion SerializeFields

    #region Privates
    /// <summary>
    /// InitGridItems rebuilds both lists on every ShowGrid. A grandchild without a
    /// PromotionPlayoffsTeam component adds a null entry.
    /// </summary>
    private List<PromotionPlayoffsTeam> DirectPromoTeamsItems;
    private List<PromotionPlayoffsTeam> PlayoffsTeamsItems;
    public MatchList ListManager;
    #endregion Privates

    #region Methods
    public bool IsListShown()
    {
        // activeInHierarchy is also false when a parent of ListObj is inactive, not only when
        // ListObj itself is switched off.
        return ListObj.activeInHierarchy;
    }

    public void ShowList()
    {
        InitTableItems();
        GridObj.SetActive(false);
        ListObj.SetActive(true);
    }

    public void ShowGrid()
    {
        InitGridItems();
        FillDirectPromoTeams();
        FillPlayoffsTeams();
        GridObj.SetActive(true);
        ListObj.SetActive(false);
    }

    private void InitGridItems()
    {
        DirectPromoTeamsItems = new List<PromotionPlayoffsTeam>();
        PlayoffsTeamsItems = new List<PromotionPlayoffsTeam>();

        // Only grandchildren of each container are read, child by child, so the slot order follows
        // the hierarchy order.
        int vrlChildCount = DirectPromoContent.transform.childCount;
        for (int i = 0; i < vrlChildCount; i++)
        {
            GameObject vrlChild = DirectPromoContent.transform.GetChild(i).gameObject;
            int vrlGrandChildCount = vrlChild.transform.childCount;
            for (int j = 0; j < vrlGrandChildCount; j++)
            {
                GameObject vrlGrandChild = vrlChild.transform.GetChild(j).gameObject;
                PromotionPlayoffsTeam vrlItem = vrlGrandChild.GetComponent<PromotionPlayoffsTeam>();
                DirectPromoTeamsItems.Add(vrlItem);
            }
        }

        vrlChildCount = PlayoffsContent.transform.childCount;
        for (int i = 0; i < vrlChildCount; i++)
        {
            GameObject vrlChild = PlayoffsContent.transform.GetChild(i).gameObject;
            int vrlGrandChildCount = vrlChild.transform.childCount;
            for (int j = 0; j < vrlGrandChildCount; j++)
            {
                GameObject vrlGrandChild = vrlChild.transform.GetChild(j).gameObject;
                PromotionPlayoffsTeam vrlItem = vrlGrandChild.GetComponent<PromotionPlayoffsTeam>();
                PlayoffsTeamsItems.Add(vrlItem);
            }
        }
    }

    private void FillDirectPromoTeams()
    {
        TournamentStageSaved vrlStage = Pr_TournamentManager.Pr_TorunamentSaved.GetPreviousStage();
        // Position 0 teams of the previous stage fill the slots by index. The grid must hold at
        // least as many slots as there are teams, or indexing DirectPromoTeamsItems throws.
        List<TournamentGroupTeamInfo> vrlTeamsFromPosition = vrlStage.GetAllTeamsFromPosition(0, true);
        long vrlPlayerTeamId = Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        int vrlLoopCount = vrlTeamsFromPosition.Count;

        for (int i = 0; i < vrlLoopCount; i++)
        {
            PromotionPlayoffsTeam vrlItem = DirectPromoTeamsItems[i];
            TournamentGroupTeamInfo vrlGroupTeam = vrlTeamsFromPosition[i];
            TeamInfoScript vrlTeam = Pr_TournamentManager.Pr_Teams.GetTeamViaId(vrlGroupTeam.Pr_TeamId);
            // The flag lets SetData colour the player's team differently.
            bool vrlIsPlayerTeam = vrlTeam.Pr_Id == vrlPlayerTeamId;
            vrlItem.SetData(vrlTeam, vrlIsPlayerTeam);
        }
    }

    private void FillPlayoffsTeams()
    {
        TournamentStageSaved vrlStage = Pr_TournamentManager.Pr_TorunamentSaved.GetPreviousStage();
        // Position 1 teams come before position 2 teams. If each call returns four teams, slots
        // 0–3 take position 1 and slots 4–7 take position 2, in the order GetAllTeamsFromPosition
        // returns them.
        List<TournamentGroupTeamInfo> vrlTeamsFromPosition = vrlStage.GetAllTeamsFromPosition(1, true);
        vrlTeamsFromPosition.AddRange(vrlStage.GetAllTeamsFromPosition(2, true));
        long vrlPlayerTeamId = Pr_TournamentManager.Pr_CompetitionInfo.Pr_PlayerTeamId;
        int vrlLoopCount = vrlTeamsFromPosition.Count;

        for (int i = 0; i < vrlLoopCount; i++)
        {
            PromotionPlayoffsTeam vrlItem = PlayoffsTeamsItems[i];
            TournamentGroupTeamInfo vrlGroupTeam = vrlTeamsFromPosition[i];
            TeamInfoScript vrlTeam = Pr_TournamentManager.Pr_Teams.GetTeamViaId(vrlGroupTeam.Pr_TeamId);
            bool vrlIsPlayerTeam = vrlTeam.Pr_Id == vrlPlayerTeamId;
            vrlItem.SetData(vrlTeam, vrlIsPlayerTeam);
        }
    }

    public void InitTableItems()
    {
        // Without a ListManager the list view is still switched on but is not filled.
        if (ListManager != null)
        {
            List<TournamentMatchDaySaved> vrlMatches = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage().GetAllMatchesInStage();
            ListManager.Init(vrlMatches, this);
        }
    }
    #endregion Methods
}
