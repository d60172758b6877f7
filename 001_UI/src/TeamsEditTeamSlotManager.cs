/*
 * Builds a horizontal snap-scroll of team slots from the international teams of the scene's
 * TeamsDataManager and scrolls to a slot when it is clicked. Slots in vrcSlots, Pr_Teams and the
 * scroll's children share one order, so an index into one names the same team in the others. Init
 * must run before the count and lookup methods, which read vrcSlots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

public class TeamsEditTeamSlotManager : MonoBehaviour {

    public ScaleHorizontalScrollSnap ScrollSnap;
    public GameObject TeamSlotPrefab;
    public RectTransform TransformParent;
    /// <summary>
    /// Slot components in the same order as Pr_Teams.
    /// </summary>
    List<TeamSlot> vrcSlots;

    public List<TeamInfoScript> Pr_Teams {
        get;
        internal set;
    }

    public TeamsDataManager Pr_TeamsManager {
        get;
        set;
    }

    public void Init() {
        // Needs a TeamsDataManager to be present in the loaded scene.
        Pr_TeamsManager = GameObject.FindObjectOfType<TeamsDataManager>();
        Pr_Teams = Pr_TeamsManager.GetInternationalTeams();
        InitTeams(Pr_Teams);
    }

    private void InitTeams(List<TeamInfoScript> vrpTeamsList) {
        vrcSlots = new List<TeamSlot>();
        foreach (TeamInfoScript vrlTeam in vrpTeamsList) {
            TeamSlot vrlTeamSlot = CreateTeamSlot(vrlTeam);
            vrcSlots.Add(vrlTeamSlot);
        }
        ScrollSnap.UpdateLayout(); //to scroll to the second we need to refresh the content
    }

    private TeamSlot CreateTeamSlot(TeamInfoScript vrpTeam) {
        GameObject vrlObj = Instantiate(TeamSlotPrefab, Vector3.zero, Quaternion.identity);
        // Unlike the player rows, this uses the default worldPositionStays, which is true.
        vrlObj.GetComponent<RectTransform>().SetParent(TransformParent);
        TeamSlot vrlTeamSlot = vrlObj.GetComponent<TeamSlot>();
        vrlTeamSlot.InitForTeam(vrpTeam, true);
        ScrollSnap.AddChild(vrlObj);
        vrlTeamSlot.Ev_SlotClicked += OnEventTeamSlotClicked;
        return vrlTeamSlot;
    }

    public int GetTeamsCount() {
        return vrcSlots.Count;
    }

    private void OnEventTeamSlotClicked(TeamSlot vrpTeamSlot, TeamInfoScript vrpTeam) {
        if (ScrollSnap._lerp) {
            return; //if it's moving after the swype block click event
        }
        int vrlId = GetIndexOfTeamSlot(vrpTeamSlot);
        if (vrlId == -1) {
            return;
        }

        if (ScrollSnap.CurrentPage == vrlId) {
            return; //if the clicked one is the current one ignore it
        }
        ScrollSnap.GoToScreen(vrlId, true);
    }

    /// <summary>
    /// Returns -1 when no slot has that team id, since the null from Find matches no slot.
    /// </summary>
    public int GetIndexOfTeamId(long vrpTeamId) {
        return GetIndexOfTeamSlot(GetSlotForTeamId(vrpTeamId));
    }

    public TeamSlot GetSlotForTeamId(long vrpTeamId) {
        // First slot whose team Pr_Id equals the id, or null.
        return vrcSlots.Find(vrlTeamSlot => vrlTeamSlot.Pr_Team.Pr_Id == vrpTeamId);
    }

    private int GetIndexOfTeamSlot(TeamSlot vrpSlot) {
        for (int i = 0; i < vrcSlots.Count; i++) {
            if (vrcSlots[i] == vrpSlot) {
                return i;
            }
        }
        return -1;
    }
}
