/*
 * Fills a fixed table of 14 player rows with the current competition's saved tournament statistics
 * and shows it. Awake builds the rows once from a prefab. ShowStatistics then sorts the saved
 * players by starting position, loads the team flag and gives each row one player. It opens the
 * panel only if that succeeded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentStatsManager : MonoBehaviour
{
	
    public TopBarScript TopBar;
    public GameObject IndividualStats;
    public GameObject PrefabRow;
    public RectTransform ParentForRows;
    public Image TeamFlag;
    public ItemEnlarger ItemEnlarger;

    private List<IndividualStatsRow> vrcRows;
    private GameSaveManager vrcGameSaveManager;
    /// <summary>
    /// Finds the save manager on first use and caches it.
    /// </summary>
    private GameSaveManager Pr_GameSaveManager
    {
        get
        {
            if (vrcGameSaveManager == null)
            {
                vrcGameSaveManager = FindObjectOfType<GameSaveManager>();
            }
            return vrcGameSaveManager;
        }
    }

    private void Awake()
    {
        InitRows();
    }

    public void ShowStatistics()
    {
        if (!PopulateRows())
		{
			return;
		}
		
        IndividualStats.SetActive(true);
    }

    public void HideStatistics()
    {
        if (IndividualStats.activeInHierarchy)
        {
            IndividualStats.SetActive(false);
        }
    }

    private bool PopulateRows()
    {
        GameSaveCompetitionInfo vrlResult = Pr_GameSaveManager.Pr_CurrentCompetition.Pr_Result;
        TournamentSavedStatistics vrlTSStatistics = vrlResult.Pr_TournamentSavedStatistics;

        if (vrlTSStatistics != null && vrlTSStatistics.Pr_TournamentPlayersStatistics != null)
        {
            // Fewer saved players than rows keeps the panel hidden; players past the 14th are not
            // shown.
            if (vrlTSStatistics.Pr_TournamentPlayersStatistics.Count < vrcRows.Count)
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        // Sorts the saved list itself in place by each starting position's index, so rows follow
        // that order.
        vrlTSStatistics.Pr_TournamentPlayersStatistics.Sort(delegate (TournamentPlayerStatistics vrlPlayer1, TournamentPlayerStatistics vrlPlayer2) { return GameSavePlayersInfo.GetStartingPositionIndexForComparer(vrlPlayer1.Pr_PlayerStartingPositon).CompareTo(GameSavePlayersInfo.GetStartingPositionIndexForComparer(vrlPlayer2.Pr_PlayerStartingPositon)); });

        TeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTSStatistics.Pr_FlagFileName));

        for (int i = 0; i < vrcRows.Count; i++)
        {
            vrcRows[i].SetDataForTournament(vrlTSStatistics.Pr_TournamentPlayersStatistics[i]);
        }

        return true;
    }

    private void InitRows()
    {
        if (ParentForRows.childCount == 0) //To protect from double row creations
        {
            vrcRows = new List<IndividualStatsRow>();

            for (int i = 0; i < 14; i++)
            {
                IndividualStatsRow vrlRow = CreateRow();
                vrcRows.Add(vrlRow);
                // Row 0 counts as even, so shading alternates starting with the first row.
                vrlRow.SetIsEven(i % 2 == 0);
            }
        }
    }

    private IndividualStatsRow CreateRow()
    {
        GameObject vrlRootObject = Instantiate(PrefabRow, Vector3.zero, Quaternion.identity);
        // Each row is registered with the enlarger and enlarged before it is parented.
        ItemEnlarger.SetEnlargementElement(vrlRootObject.GetComponent<LayoutElement>());
        ItemEnlarger.EnlargeIfPossible();
        // Passing false keeps the prefab's local values instead of its world position, so the
        // parent's layout places it.
        vrlRootObject.GetComponent<RectTransform>().SetParent(ParentForRows, false);
        return vrlRootObject.GetComponent<IndividualStatsRow>();
    }
}
