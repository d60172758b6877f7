/*
 * Builds the scrollable row of team slots for one competition type. Init gets the teams from
 * TeamsDataManager and the store products. It then creates one slot per team under TransformParent
 * and adds each slot to ScrollSnap, followed by a single layout update. Slots are kept in creation
 * order, so a slot's list index is its scroll page index, and the lookups and click handling rely
 * on this.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTeamSlotManager : MonoBehaviour
{
    public List<TeamInfoScript> Pr_Teams { get; internal set; }
    public UnityEngine.UI.Extensions.ScaleHorizontalScrollSnap ScrollSnap;
    public TeamsDataManager Pr_TeamsManager { get; set; }
    public List<TeamProduct> Pr_TeamsProduct { get; set; }

    public GameObject TeamSlotPrefab;
    public RectTransform TransformParent;

    private List<TeamSlot> vrcSlots;

    /// <summary>
    /// Must run before the other public members, because vrcSlots is created here.
    /// </summary>
    public void Init(En_TeamCompetitionType vrpCompetitionType)
    {
        Pr_TeamsManager = FindObjectOfType<TeamsDataManager>();
        Pr_TeamsProduct = VirtualStoreAssets.GetTeams();
        Pr_Teams = Pr_TeamsManager.GetTeamByCompetitionType(vrpCompetitionType);
        InitTeams(Pr_Teams);
    }

    private void InitTeams(List<TeamInfoScript> vrpTeamsList)
    {
        vrcSlots = new List<TeamSlot>();

        foreach (TeamInfoScript vrlTeam in vrpTeamsList)
        {
            TeamSlot vrlSlot = CreateTeamSlot(vrlTeam);
            vrcSlots.Add(vrlSlot);
        }

        ScrollSnap.UpdateLayout();
    }

    private TeamSlot CreateTeamSlot(TeamInfoScript vrpTeam)
    {
        TeamProduct vrlTeamProduct = FindTeamProductWithId(vrpTeam.Pr_Id);
        // Spawned at the origin and then reparented; the slot is marked unlocked when its product
        // is not locked, so each team needs a matching product.
        GameObject vrlGameObject = Instantiate(TeamSlotPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        vrlGameObject.GetComponent<RectTransform>().SetParent(TransformParent);
        TeamSlot vrlScript = vrlGameObject.GetComponent<TeamSlot>();
        vrlScript.InitForTeam(vrpTeam, !vrlTeamProduct.Pr_IsLock);
        ScrollSnap.AddChild(vrlGameObject);
        vrlScript.Ev_SlotClicked += OnEventTeamSlotClicked;

        return vrlScript;
    }

    public int GetTeamsCount()
    {
        return vrcSlots.Count;
    }

    private void OnEventTeamSlotClicked(TeamSlot vrpTeamSlot, TeamInfoScript vrpTeam)
    {
        // The click is ignored while ScrollSnap._lerp is true, when the slot is not in the list,
        // or when its page is already shown; otherwise the scroll moves to that slot's page.
        if (ScrollSnap._lerp)
            return;

        int vrlTeamIndex = GetIndexOfTeamSlot(vrpTeamSlot);
        if (vrlTeamIndex == -1)
            return;


        if (ScrollSnap.CurrentPage == vrlTeamIndex)
            return;

        ScrollSnap.GoToScreen(vrlTeamIndex);
    }

    public int GetIndexOfTeamId(long vrpTeamId)
    {
        // An id with no slot yields null from GetSlotForTeamId, which matches no list entry, so
        // the result is -1.
        return GetIndexOfTeamSlot(GetSlotForTeamId(vrpTeamId));
    }

    public TeamSlot GetSlotForTeamId(long vrpTeamId)
    {
        return vrcSlots.Find(vrlTeamSlot => (vrlTeamSlot.Pr_Team.Pr_Id == vrpTeamId));
    }

    private int GetIndexOfTeamSlot(TeamSlot vrpSlot)
    {
        for (int i = 0, max = vrcSlots.Count; i < max; i++)
        {
            if (vrcSlots[i] == vrpSlot)
            {
                return i;
            }
        }

        return -1;
    }

    private TeamProduct FindTeamProductWithId(long vrpId)
    {
        return Pr_TeamsProduct.Find(vrlTeam => vrlTeam.Pr_Id == vrpId);
    }
}
