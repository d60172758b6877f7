/*
 * Shows per-player statistics for one team of the running match, for a single set or for all sets,
 * and lets the user queue substitutions for their own team. Picking team A or B loads that team's
 * data and the matching change controller from GameRules, then fills the rows for the current set.
 * A substitution takes two clicks on row change buttons: the first stores the player going out and
 * marks the row, the second stores the player coming in and queues the pair in the change
 * controller. After each step the change controls are rebuilt from the team as it will stand once
 * all queued changes are applied. Change controls appear only for the user's team and only while
 * the displayed set is the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class IndividualStatsWithChangeManager : EventsBase
{
    

    public Image TeamFlag;
    public Text StatsName;
    public Text MatchAllStatsText;
    public Text PlayerText;
    public Text PointsText;
    public Text AttackText;
    public Text BlockText;
    public Text ServeText;
    public Text ErrorText;
    public Text ChangesLeftText;

    /// <summary>
    /// Index 0 is the all-sets button and index n is set n, so set index 2 maps to button 3; the
    /// button for the shown view is disabled.
    /// </summary>
    public Button[] SetsButton;

    /// <summary>
    /// Rows are matched to team players by list position, so there must be at least as many rows as
    /// players.
    /// </summary>
    public StatsRow[] StatsRow;

    public GameObject StatisticsPanelObj;

    private GameSaveTeamInfo vrcTeamData;
    private TextManager vrcTextManager;
    private GameRules vrcGameRules;
    private TeamChangeController vrcChangePlayerManager;

    private bool vrcIsChangeAvailable;
    /// <summary>
    /// Zero-based set index in the same numbering as GetCurrentSetNumber, which lets ResetChangeGUI
    /// compare the two.
    /// </summary>
    private int vrcCurrentSetDisplay = -1;

    /// <summary>
    /// -1 means no player chosen; vrcFirstPlayerId is the player going out, vrcSecondPlayerId the
    /// player coming in.
    /// </summary>
    private long vrcFirstPlayerId = -1;
    private long vrcSecondPlayerId = -1;

    // INTERNAL METHODS
    public void Start()
    {
        this.vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        this.vrcGameRules = FindObjectOfType<GameRules>();
        InitText();
    }

    private void InitText()
    {
        MatchAllStatsText.text = this.vrcTextManager.Get("MATCH");
        StatsName.text = this.vrcTextManager.Get("INDIVIDUAL STATS");
        PlayerText.text = this.vrcTextManager.Get("PLAYER");
        PointsText.text = this.vrcTextManager.Get("PTS");
        AttackText.text = this.vrcTextManager.Get("ATTACK");
        BlockText.text = this.vrcTextManager.Get("BLOCK");
        ServeText.text = this.vrcTextManager.Get("SERV");
        ErrorText.text = this.vrcTextManager.Get("ERROR");
    }

    private void SetTeam(GameSaveTeamInfo vrpTeamInfo, bool vrpIsPlayerTeam)
    {
        // The team data and change controller must be set before UpdateChangesLeft,
        // SetCurrentSetStats and ResetChangeGUI, which all read them.
        this.vrcTeamData = vrpTeamInfo;
        ResetIdPlayersToChange();

        // Only the user's own team gets change controls; ResetChangeGUI checks this flag.
        this.vrcIsChangeAvailable = vrpIsPlayerTeam;
        TeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrcTeamData.Pr_Team.Pr_FlagFileName));

        this.vrcChangePlayerManager = vrcGameRules.GetTeamViaId(vrcTeamData.Pr_TeamId).Pr_Change;

        UpdateChangesLeft();

        SetCurrentSetStats();
        ResetChangeGUI();
    }

    private void SetCurrentSetStats()
    {
        // The current set doubles as the displayed set, so the change controls are offered; if the
        // current set is index 2, rows show set 3 and SetsButton[3] is disabled.
        vrcCurrentSetDisplay = vrcGameRules.Pr_PointsRules.GetCurrentSetNumber();
        SetValues(vrcCurrentSetDisplay);
        ResetSetsBtn(vrcCurrentSetDisplay + 1);
    }

    public void OnAllSetsBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        // Neither the displayed set nor the selection changes here; SetValuesAllSets hides each
        // row's change control directly.
        SetValuesAllSets();
        ResetSetsBtn(0);
    }

    public void OnSet1BtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        // Each set button follows the same order: record the set, clear any half-made selection,
        // rebuild the change controls for that set, then fill the rows and mark the button.
        vrcCurrentSetDisplay = 0;

        ResetIdPlayersToChange();
        ResetChangeGUI();

        SetValues(0);
        ResetSetsBtn(1);
    }

    public void OnSet2BtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        vrcCurrentSetDisplay = 1;

        ResetIdPlayersToChange();
        ResetChangeGUI();

        SetValues(1);
        ResetSetsBtn(2);
    }

    public void OnSet3BtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        vrcCurrentSetDisplay = 2;

        ResetIdPlayersToChange();
        ResetChangeGUI();

        SetValues(2);
        ResetSetsBtn(3);
    }

    public void OnSet4BtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        vrcCurrentSetDisplay = 3;

        ResetIdPlayersToChange();
        ResetChangeGUI();

        SetValues(3);
        ResetSetsBtn(4);
    }

    public void OnSet5BtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        vrcCurrentSetDisplay = 4;

        ResetIdPlayersToChange();
        ResetChangeGUI();

        SetValues(4);
        ResetSetsBtn(5);
    }

    private void SetValues(int vrpSetToDisplay)
    {
        int vrlPlayersCount = this.vrcTeamData.Pr_Players.Count;
        int vrlSetNumber = vrcGameRules.Pr_PointsRules.GetCurrentSetNumber();

        for (int i = 0; i < vrlPlayersCount; ++i)
        {
            var vrlCurrentPlayer = this.vrcTeamData.Pr_Players[i];
            // Reads the per-set statistics by index, so vrpSetToDisplay must lie within the
            // player's Pr_StatsInSet.
            var vrlStatistics = vrlCurrentPlayer.Pr_StatisticsData.Pr_StatsInSet[vrpSetToDisplay];
            var vrlPlayerName = vrlCurrentPlayer.Pr_Info.Pr_Name;

            StatsRow vrlStatsRow = this.StatsRow[i];

            var vrlPlayerCurrentlyPlaying = this.vrcChangePlayerManager.CheckIfPlayerIsCurrentlyPlaying(vrlCurrentPlayer.Pr_PlayerId);
            // The last argument tells the row whether the displayed set is the one being played
            // now.
            vrlStatsRow.SetData(vrlPlayerName, GetShortPositionName(vrlCurrentPlayer), vrlStatistics, vrlStatistics.Pr_WasPlaying, true, vrlPlayerCurrentlyPlaying, (vrlSetNumber == vrpSetToDisplay));
        }
    }

    /// <summary>
    /// Static so other code can call it; it fetches the text manager from scene parameters on every
    /// call, and an unlisted position yields "N".
    /// </summary>
    public static string GetShortPositionName(GameSavePlayersInfo vrpPlayer)
    {
        TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");

        switch (vrpPlayer.Pr_Info.Pr_NominalPosition)
        {
            case En_PlayerPositionName.ATTACKER: return vrlTextManager.Get("POS_S_ATTACKER");
            case En_PlayerPositionName.HITTER: return vrlTextManager.Get("POS_S_HITTER");
            case En_PlayerPositionName.LIBERO: return vrlTextManager.Get("POS_S_LIBERO");
            case En_PlayerPositionName.MIDDLE: return vrlTextManager.Get("POS_S_MIDDLE");
            case En_PlayerPositionName.SETTER: return vrlTextManager.Get("POS_S_SETTER");
            default: return "N";
        }
    }

    private void SetValuesAllSets()
    {
        int vrlPlayersCount = this.vrcTeamData.Pr_Players.Count;

        for (int i = 0; i < vrlPlayersCount; ++i)
        {
            var vrlCurrentPlayer = this.vrcTeamData.Pr_Players[i];
            var vrlStatistics = vrlCurrentPlayer.Pr_StatisticsData;
            var vrlPlayerName = vrlCurrentPlayer.Pr_Info.Pr_Name;

            StatsRow vrlStatsRow = this.StatsRow[i];
            vrlStatsRow.ResetChange(false);
            vrlStatsRow.SetDataAllSets(vrlPlayerName, GetShortPositionName(vrlCurrentPlayer), vrlStatistics);
        }
    }

    private void ResetSetsBtn(int pos)
    {
        for (int i = 0; i < SetsButton.Length; i++)
        {
            // A pos that matches no index, such as a set beyond the array, leaves every button
            // enabled.
            if(i == pos)
            SetsButton[i].interactable = false;
            else
            SetsButton[i].interactable = true;
            
        }
    }

    /// <summary>
    /// Rebuilds every row's change control and returns true when any row's ResetChange reports
    /// true.
    /// </summary>
    private bool ResetChangeGUI()
    {
        bool vrlChangeAvailable = false;
        int vrlPlayersCount = this.vrcTeamData.Pr_Players.Count;

        for (int i = 0; i < vrlPlayersCount; ++i)
        {
            var vrlCurrentPlayer = this.vrcTeamData.Pr_Players[i];

            long vrlPlayerId = vrlCurrentPlayer.Pr_PlayerId;

            StatsRow vrlStatsRow = this.StatsRow[i];

            // For another team or a past set, each row gets ResetChange(false).
            if (!vrcIsChangeAvailable || vrcCurrentSetDisplay != vrcGameRules.Pr_PointsRules.GetCurrentSetNumber())
            {
                vrlStatsRow.ResetChange(false);
            }
            else
            {
                bool vrlPlayerCurrentlyPlaying = false;
                bool vrlChangeReseted = false;

                // Built from the queued changes, so a row reflects the line-up after pending
                // substitutions, not the one on court now.
                TeamChangeAfterForthCommingChanges vrlTeamChangeController = new TeamChangeAfterForthCommingChanges(vrcChangePlayerManager.Pr_Team, vrcChangePlayerManager.Pr_ChangeInfo.Pr_PlayersToChanges);
                PlayerScript vrlPlayerScript = this.vrcChangePlayerManager.Pr_Team.GetPlayerById(vrlPlayerId);
                bool vrlPlayerCurrentlyPlayingAfterAllChanges = vrlTeamChangeController.Pr_PlayingPlayers.Contains(vrlPlayerScript);
                vrlPlayerCurrentlyPlaying = this.vrcChangePlayerManager.CheckIfPlayerIsCurrentlyPlaying(vrlCurrentPlayer.Pr_PlayerId);

                // Players who will be on court after the queued changes get ResetChange(true);
                // everyone else gets false.
                if (vrlPlayerCurrentlyPlayingAfterAllChanges)
                {
                    vrlChangeReseted = vrlStatsRow.ResetChange(true);
                }
                else
                {
                    vrlChangeReseted = vrlStatsRow.ResetChange(false);
                }

                if (vrlChangeReseted)
                {
                    vrlChangeAvailable = true;
                }
            }
        }
        return vrlChangeAvailable;
    }

    /// <summary>
    /// Marks the row of the player chosen to go out and reports whether that player may be taken
    /// off.
    /// </summary>
    private bool UpdateChangeGUI()
    {
        int vrlPlayersCount = this.vrcTeamData.Pr_Players.Count;
        // GetPlayerPositionOnList throws when the chosen id is not on the team list.
        int vrlCurrentIndexOutPlayer1 = GetPlayerPositionOnList(this.vrcFirstPlayerId);
        int vrlCurrentIndexOutPlayer2 = 0;

        for (int i = 0; i < vrlPlayersCount; ++i)
        {
            var vrlCurrentPlayer = this.vrcTeamData.Pr_Players[i];
            var vrlPlayerId = vrlCurrentPlayer.Pr_PlayerId;

            StatsRow vrlStatsRow = this.StatsRow[i];

            if (vrlPlayerId == this.vrcFirstPlayerId)
            {
                vrlStatsRow.SetChangeFrom();
            }

        }

        // Returns false when the chosen player was already changed in a change not involving the
        // libero, which makes the caller drop the selection.
        if (vrlCurrentIndexOutPlayer2 == 0 && this.vrcChangePlayerManager.WasPlayerChangedNotWithLibero(this.vrcFirstPlayerId))
        {
            return false;
        }
        return true;
    }

    // CLICK EVENTS
    public void OnInstructionBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
    }

    public void OnTeamABtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        // Team A is the upper team when the first team is up and the lower team otherwise, so the
        // button always shows the save's first team whichever side it plays on.
        GameSaveTeamInfo vrlTeamData = vrcGameRules.Pr_SavedGame.Pr_Result.Pr_FirstTeamIsUp ? vrcGameRules.Pr_TeamUp.Pr_TeamInfo : vrcGameRules.Pr_TeamDown.Pr_TeamInfo;
        // Change controls are enabled when this team's id matches the user's team id in the save.
        bool vrlIsPlayerTeam = vrcGameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId == vrlTeamData.Pr_TeamId;
        SetTeam(vrlTeamData, vrlIsPlayerTeam);
        StatisticsPanelObj.SetActive(true);
    }

    public void OnTeamBBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        GameSaveTeamInfo vrlTeamData = vrcGameRules.Pr_SavedGame.Pr_Result.Pr_FirstTeamIsUp ? vrcGameRules.Pr_TeamDown.Pr_TeamInfo : vrcGameRules.Pr_TeamUp.Pr_TeamInfo;
        bool vrlIsPlayerTeam = vrcGameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId == vrlTeamData.Pr_TeamId;
        SetTeam(vrlTeamData, vrlIsPlayerTeam);
        StatisticsPanelObj.SetActive(true);
    }

    public void OnBackBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);
        // Drops a half-made selection; the panel closes only if ResetChangeGUI then reports no row
        // as true.
        ResetIdPlayersToChange();
        if (!ResetChangeGUI())
        {
            StatisticsPanelObj.SetActive(false);
        }
    }

    public void OnChangeBtnClick(int vrpRowPosition)
    {
        // The click sound plays only when scene parameters exist.
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick(true);
        }
        
        // Choose player out
        if (this.vrcFirstPlayerId == -1)
        {
            this.vrcFirstPlayerId = this.vrcTeamData.Pr_Players[vrpRowPosition].Pr_PlayerId;

            if (!UpdateChangeGUI())
            {
                // Queued changes count against what the controller reports as available; in either
                // case the selection is cleared and the row marks are rebuilt.
                int vrlAvailableChanges = this.vrcChangePlayerManager.GetAvailableChanges() - this.vrcChangePlayerManager.Pr_ChangeInfo.Pr_PlayersToChanges.Count;
                if (vrlAvailableChanges == 0)
                {
                    ResetChangeGUI();
                    ResetIdPlayersToChange();
                }
                else
                {
                    ResetChangeGUI();
                    ResetIdPlayersToChange();
                }
                this.vrcFirstPlayerId = -1;
            }
            else
            {
                // Raised only once the outgoing player has been accepted.
                InvokeEvent(En_EventsNames.GamePlayerMadeChange, null, this);
            }
        }
        // Choose player in and finish change
        else
        {
            this.vrcSecondPlayerId = this.vrcTeamData.Pr_Players[vrpRowPosition].Pr_PlayerId;
            // Queues the pair in the change controller, then rebuilds the rows and clears both ids
            // for the next substitution.
            this.vrcChangePlayerManager.AddPlayersToChange(this.vrcFirstPlayerId, this.vrcSecondPlayerId);
            ResetChangeGUI();
            ResetIdPlayersToChange();
        }
    }

    /// <summary>
    /// Finds the player's list index by id and throws when the id is not on the team.
    /// </summary>
    private int GetPlayerPositionOnList(long vrpPlayerId)
    {
        List<GameSavePlayersInfo> vrlPlayersList = this.vrcTeamData.Pr_Players;
        GameSavePlayersInfo vrlPlayer = vrlPlayersList.Find(delegate (GameSavePlayersInfo x)
        {
            return x.Pr_PlayerId == vrpPlayerId;
        });

        if (vrlPlayer == null)
        {
            throw new Exception("Nie znaleziono zawodnika o podanym ID!");
        }

        return vrlPlayersList.IndexOf(vrlPlayer);
    }

    private void ResetIdPlayersToChange()
    {
        this.vrcFirstPlayerId = -1;
        this.vrcSecondPlayerId = -1;
    }

    private void UpdateChangesLeft()
    {
        // Shows the label followed by the controller's available change count, without subtracting
        // queued changes.
        ChangesLeftText.text = string.Format("{0} {1}", this.vrcTextManager.Get("CHANGES LEFT"), this.vrcChangePlayerManager.GetAvailableChanges());
    }
}
