/*
 * Holds the semifinal table. Init pairs the child rows of TableContent, in child order, with the
 * current stage's matches by index and initialises each row. ReloadTableData then broadcasts a
 * list of changed matches through Ev_MatchesReload, and each row refreshes itself when its match
 * is in that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SemiFinalsManager : MonoBehaviour
{
    public delegate void OnEventMatchesReload(List<TournamentMatchDaySaved> vrpMatchesToReload);

    public event OnEventMatchesReload Ev_MatchesReload;

    public TournamentManager Pr_TournamentManager;

    public GameObject TableContent;

    private List<SemiFinalTableRow> vrcRows;

    public void Init(TournamentManager vrpTournamentManager)
    {
        Pr_TournamentManager = vrpTournamentManager;
        InitRows();
        InitTable();
    }

    private void InitRows()
    {
        vrcRows = new List<SemiFinalTableRow>();

        for (int i = 0, max = TableContent.transform.childCount; i < max; i++)
        {
            GameObject vrlGameObject = TableContent.transform.GetChild(i).gameObject;
            SemiFinalTableRow vrlRow = vrlGameObject.GetComponent<SemiFinalTableRow>();
            vrcRows.Add(vrlRow);
        }
    }

    private void InitTable()
    {
        List<TournamentMatchDaySaved> vrlMatches = Pr_TournamentManager.Pr_TorunamentSaved.GetCurrentStage().GetAllMatchesInStage();

        // TableContent needs at least as many children, each with a SemiFinalTableRow, as the
        // stage has matches; surplus rows stay uninitialised.
        for (int i = 0, max = vrlMatches.Count; i < max; i++)
        {
            SemiFinalTableRow vrlRow = vrcRows[i];
            TournamentMatchDaySaved vrlMatch = vrlMatches[i];
            vrlRow.Init(vrlMatch, this);
        }
    }

    public void ReloadTableData(List<TournamentMatchDaySaved> vrpMatchesToReload)
    {
        // Rows subscribe only during InitTable, so calls made before Init reach no row.
        if (Ev_MatchesReload != null)
        {
            Ev_MatchesReload(vrpMatchesToReload);
        }
    }
}
