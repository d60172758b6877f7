/*
 * Shows one team's individual player statistics in the match summary, with a selector for all sets
 * or a single set. Start fills the column headings from the text manager passed through the scene
 * parameters. SetTeam must be called before any set button is used, because it stores the team
 * data that SetValues and SetValuesAllSets read. Each button handler picks the data view and then
 * disables its own button through ResetSetsBtn, so the active view cannot be chosen again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MatchSummaryIndividualStatsManager : MonoBehaviour {

    public Image TeamFlag;
    public Text StatsName;
    public Text MatchAllStatsText;
    public Text PlayerText;
    public Text PointsText;
    public Text AttackText;
    public Text BlockText;
    public Text ServeText;
    public Text ErrorText;
    /// <summary>
    /// Index 0 is the all-sets button, and index N is the button for set N. ResetSetsBtn relies on
    /// this order.
    /// </summary>
    public Button[] SetsButton;
    /// <summary>
    /// Rows are matched to players by index, so there must be at least as many rows as the team has
    /// players. Otherwise StatsRow[i] throws.
    /// </summary>
    public StatsRow[] StatsRow;

    private TeamStateData vrcTeamData;
    private I_Tournament vrcTournament;

    /// <summary>
    /// The text manager is only used here to fill the headings. Its keys are looked up once and are
    /// not refreshed later.
    /// </summary>
    void Start() {
        vrcTournament = (I_Tournament)SceneLoader.GetParams("keyTournament");

        #region Initialzie game text

        TextManager tm = (TextManager)SceneLoader.GetParams("keyTextManager");

        string matchAllStatsText = tm.Get("MATCH");
        string statsName = tm.Get("INDIVIDUAL STATS");
        string playerText = tm.Get("PLAYER");
        string pointsText = tm.Get("PTS");
        string attackText = tm.Get("ATTACK");
        string blockText = tm.Get("BLOCK");
        string serveText = tm.Get("SERV");
        string errorText = tm.Get("ERROR");

        #endregion Initialize game text

        MatchAllStatsText.text = matchAllStatsText;
        StatsName.text = statsName;
        PlayerText.text = playerText;
        PointsText.text = pointsText;
        AttackText.text = attackText;
        BlockText.text = blockText;
        ServeText.text = serveText;
        ErrorText.text = errorText;
    }

    /// <summary>
    /// This stores the team data that every later set switch reads, and loads the flag sprite from
    /// Resources. The view always opens on all sets, with button 0 locked.
    /// </summary>
    public void SetTeam(TeamStateData vrpTeamData, Team vrpTeam) {
        vrcTeamData = vrpTeamData;

        TeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrpTeam.Pr_FlagName));

        //Initialzie scene in position all sets
        SetValuesAllSets();
        ResetSetsBtn(0);
    }

    public void OnAllSetsBtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        SetValuesAllSets();
        ResetSetsBtn(0);
    }

    public void OnSet1BtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        SetValues(0);
        ResetSetsBtn(1);
    }


    /// <summary>
    /// The set index is zero-based while the button position is not. Set 2 reads Pr_StatsInSet[1]
    /// and disables SetsButton[2].
    /// </summary>
    public void OnSet2BtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        SetValues(1);
        ResetSetsBtn(2);
    }

    public void OnSet3BtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        SetValues(2);
        ResetSetsBtn(3);
    }

    public void OnSet4BtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        SetValues(3);
        ResetSetsBtn(4);
    }

    public void OnSet5BtnClick() {
        MenuSoundManager.PlayBtnClick(true);
        SetValues(4);
        ResetSetsBtn(5);
    }

    /// <summary>
    /// vrpCurrentSet is a zero-based index into each player's per-set stats. It walks the players
    /// in list order.
    /// </summary>
    private void SetValues(int vrpCurrentSet) {
        int count = vrcTeamData.Pr_PlayersData.Count;

        for (int i = 0; i < count; i++) {
            PlayerStateData psd = vrcTeamData.Pr_PlayersData[i];
            // A player with no stats entry for that set (a set that was not played) is skipped.
            if (vrpCurrentSet >= psd.Pr_Stats.Pr_StatsInSet.Count())
                continue;
            StatisticsSetData stats = psd.Pr_Stats.Pr_StatsInSet[vrpCurrentSet];
            string playerName = psd.Pr_PlayerName;
            StatsRow row = StatsRow[i];
        }
    }

    private void SetValuesAllSets() {
        int count = vrcTeamData.Pr_PlayersData.Count;
        for (int i = 0; i < count; i++) {
            PlayerStateData psd = vrcTeamData.Pr_PlayersData[i];
            StatisticsData data = psd.Pr_Stats;
            string playerName = psd.Pr_PlayerName;
            StatsRow row = StatsRow[i];
        }
    }

    /// <summary>
    /// Exactly one button, the one at pos, ends up non-interactable. A pos outside the array leaves
    /// every button interactable.
    /// </summary>
    private void ResetSetsBtn(int pos) {
        for (int i = 0; i < SetsButton.Length; i++) {
            if(i == pos)
                SetsButton[i].interactable = false;
            else
                SetsButton[i].interactable = true;
        }
    }
}
