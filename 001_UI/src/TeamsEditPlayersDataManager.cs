/*
 * Builds a fixed pool of fourteen editable player rows and fills them with the selected team's
 * players, writing any edited name back to the matching player. Rows are created once in Init.
 * OnTeamChanged then sorts the team's players by Pr_Id and binds player i to row i, so a row's
 * index in vrcNamesSlots is what maps an edit event back to its player. Init must run before
 * OnTeamChanged, because the rows and the text manager are set there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TeamsEditPlayersDataManager : MonoBehaviour {

    public GameObject PrefabRow;
    public RectTransform TransformParent;
    public ScrollRect ScrollRect;

    /// <summary>
    /// Row components in creation order; row i shows vrcPlayers[i] after a reload.
    /// </summary>
    private List<TeamsEditPlayerEdit> vrcNamesSlots;
    private TextManager vrcTextManager;
    private TeamInfoScript vrcTeam;

    /// <summary>
    /// Current team's players sorted by Pr_Id, replaced on each team change and read by the
    /// name-edit handler.
    /// </summary>
    List<PlayerInfoScript> vrcPlayers;

    public void Init() {
        vrcTextManager = SceneLoader.GetParams("keyTextManager") as TextManager;

        InitRows();
        // Layout is forced before and after resetting the scroll so the new rows are measured and
        // the list starts at its top (1.0 is the top in normalized vertical position).
        Canvas.ForceUpdateCanvases();
        ScrollRect.verticalNormalizedPosition = 1.0f;
        Canvas.ForceUpdateCanvases();
    }

    private void InitRows() {
        vrcNamesSlots = new List<TeamsEditPlayerEdit>();
        // Row count is fixed at 14, and ReloadData indexes this list by player index, so it
        // expects at most 14 players per team.
        for (int i = 0; i < 14; i++) {
            TeamsEditPlayerEdit playerRow = InitRow();
            vrcNamesSlots.Add(playerRow);
        }
    }

    private TeamsEditPlayerEdit InitRow(){
        GameObject vrlObject = Instantiate(PrefabRow, Vector3.zero, Quaternion.identity);
        // worldPositionStays false keeps the prefab's local layout values under the new parent.
        vrlObject.GetComponent<RectTransform>().SetParent(TransformParent,false);
        TeamsEditPlayerEdit playerRow = vrlObject.GetComponent<TeamsEditPlayerEdit>();
        playerRow.Ev_NameEdited += OnTeamsEditPlayerNameEdited;
        return playerRow;
    }

    private void OnTeamsEditPlayerNameEdited(TeamsEditPlayerEdit vrpScript, string vrpNewName) {
        int vrlPlayerPosition = GetIndexOfSlot(vrpScript);
        // Edits from a row with no bound player are ignored, e.g. row 12 when the team has 11
        // players.
        if (vrlPlayerPosition != -1 && vrlPlayerPosition < vrcPlayers.Count) {
            PlayerInfoScript vrlPlayer = vrcPlayers[vrlPlayerPosition];
            vrlPlayer.Pr_Name = vrpNewName;
            vrcTeam.OnPlayerNameChanged(vrlPlayer);
        }
    }

    private int GetIndexOfSlot(TeamsEditPlayerEdit vrpSlot) {
        for (int i = 0; i < vrcNamesSlots.Count; i++) {
            if (vrcNamesSlots[i] == vrpSlot) {
                return i;
            }
        }
        return -1;
    }

    public void OnTeamChanged(TeamInfoScript vrpTeam) {
        vrcTeam = vrpTeam;
        ReloadData(vrpTeam);
    }

    private void ReloadData(TeamInfoScript vrpTeam) {
        List<PlayerInfoScript> vrlPlayers = new List<PlayerInfoScript>(vrpTeam.Pr_Players.Values);

        // Sorting by Pr_Id gives the same row order whatever order Pr_Players.Values yields.
        vrlPlayers.Sort((x, y) => x.Pr_Id.CompareTo(y.Pr_Id));
        vrcPlayers = vrlPlayers;

        for (int i = 0; i < vrlPlayers.Count; i++) {
            PlayerInfoScript vrlPlayer = vrlPlayers[i];
            TeamsEditPlayerEdit vrlRow = vrcNamesSlots[i];
            vrlRow.SetText(vrlPlayer.Pr_Name);
            // The position label is the localized text for the player's short position tag.
            vrlRow.SetPosition(vrcTextManager.Get(vrlPlayer.GetDisplayShortPositionTag()));
        }
    }
}
