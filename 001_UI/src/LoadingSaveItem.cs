/*
 * Shows one save-slot row in the load popup, either as a summary of a stored competition (team,
 * title, save date, difficulty) or as an empty "new game" slot. LoadingSaveManager.ReloadSaveSlots
 * creates or reuses one row for each slot index from 0 to 4 and calls Init, which stores the
 * slot's context and then calls SetData to fill the widgets. Clicking the row resumes the save, or
 * asks the manager to start a new game in this slot. The remove button goes through the manager's
 * confirm popup before the save is deleted and all rows are rebuilt. All texts come from the
 * TextManager stored in SceneLoader params under "keyTextManager".
 */
#region NAMESPACES
using System;
using UnityEngine;
using UnityEngine.UI;
#endregion

public class LoadingSaveItem : MonoBehaviour
{
    #region Public Attributes

    /// <summary>
    /// Header text for the slot, filled with the one-based slot number.
    /// </summary>
    public Text SlotTitle = null;
    public Button RemoveBtn = null;
    /// <summary>
    /// Group of widgets shown only when the slot holds a save; NewTournamentObj is its counterpart
    /// for an empty slot.
    /// </summary>
    public GameObject SaveObj = null;

    public Text CompetitionName = null;
    public Text TeamName = null;
    public Image TeamFlag = null;
    public Text SaveDate = null;
    public Text DifficultyLvl = null;

    public GameObject NewTournamentObj = null;
    public Text NewTournamentText = null;

    #endregion

    #region Private Attributes

    /// <summary>
    /// Zero-based slot index set by Init; -1 until then.
    /// </summary>
    private int vrcSlotId = -1;
    private En_GameType vrcGameType = En_GameType.NONE;
    private LoadingSaveManager vrcManager = null;
    /// <summary>
    /// Null means the slot is empty; OnSlotBtnClick uses this to choose between resuming and
    /// starting a new game.
    /// </summary>
    private GameSaveInfo vrcSaveInfo = null;

    #endregion

    #region Methods

    /// <summary>
    /// Init item data from loading manager
    /// OnEvent
    /// </summary>
    /// <param name="vrpSlotId">Slot id</param>
    /// <param name="vrpManager">loading manager</param>
    /// <param name="vrpSaveInfo">save info or null (new slot)</param>
    /// <param name="vrpGameType">game type</param>
    public void Init(int vrpSlotId, LoadingSaveManager vrpManager, GameSaveInfo vrpSaveInfo, En_GameType vrpGameType)
    {
        vrcGameType = vrpGameType;
        vrcSlotId = vrpSlotId;
        vrcManager = vrpManager;
        vrcSaveInfo = vrpSaveInfo;
        SetData(vrpSaveInfo);
    }
    /// <summary>
    /// Set slot item dat
    /// </summary>
    /// <param name="vrpSaveInfo">save info or null (new slot)</param>
    private void SetData(GameSaveInfo vrpSaveInfo)
    {
        TextManager tmSharedRef = null;
        tmSharedRef = (TextManager)SceneLoader.GetParams("keyTextManager");

        // The slot index is shown one-based, so slot 0 inserts "1" into the localized format
        // string.
        string tagSlotTitle = string.Format(tmSharedRef.Get("COMPETITION_LOAD_SLOT"), (vrcSlotId + 1).ToString());
        SlotTitle.text = tagSlotTitle;

        // Empty slot: hide the remove button and the save summary, and show the new-game text for
        // the current game type.
        if (vrpSaveInfo == null)
        {
            NewTournamentText.text = GetNewGameText(tmSharedRef);
            RemoveBtn.gameObject.SetActive(false);
            SaveObj.SetActive(false);
            NewTournamentObj.SetActive(true);
        }
        else
        {
            BaseActionResult<GameSaveCompetitionInfo> saveInfos = null;
            GameSaveCompetitionInfo infos = null;

            // The row list holds only GameSaveInfo, so the full competition data is loaded here to
            // get the player team, opponent and difficulty.
            saveInfos = vrcManager.Pr_SaveManager.LoadCompetition(vrpSaveInfo);
            infos = saveInfos.Pr_Result;
            // Pr_DateCreated is used as ticks, so the DateTime has unspecified kind, and
            // ToLocalTime treats such a value as UTC when converting it.
            DateTime dtSave = new DateTime(vrpSaveInfo.Pr_DateCreated);
            DateTime dtSaveLocal = dtSave.ToLocalTime();
            long selectedTeamId = infos.Pr_PlayerTeamId;
            TeamInfoScript ts = vrcManager.Pr_Teams.GetTeamViaId(selectedTeamId);
            string cultureString;

            // If the team id is not found in the teams data, the flag and name are hidden rather
            // than left showing an earlier row's values.
            if (ts != null)
            {
                string tsDispTeamName = ts.GetTeamNameForCurrentLanguage();
                TeamName.text = tsDispTeamName.ToUpper();
                TeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(ts.Pr_FlagFileName));
                TeamFlag.gameObject.SetActive(true);
                TeamName.gameObject.SetActive(true);
            }
            else
            {
                TeamFlag.gameObject.SetActive(false);
                TeamName.gameObject.SetActive(false);
            }

            // Polish uses the "pl" culture and every other language uses "en-US"; with the fixed
            // pattern, only the '/' separator, which .NET replaces with the culture's date
            // separator, can differ.
            cultureString = GameHelper.GetGameLanguage() == En_GameLanguage.POLISH ? "pl" : "en-US";

            CompetitionName.text = GetTitle(tmSharedRef, infos);
            SaveDate.text = dtSaveLocal.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture(cultureString));

            // The localized label is normalized so that, for example, "HARD" becomes "Hard", and
            // is then appended to the localized prefix.
            string id = GetDifficultyLevelValue(tmSharedRef, infos.Pr_Difficulty);
            id = TextManager.FirstCharToUpper(id.ToLower());
            DifficultyLvl.text = tmSharedRef.Get("COMPETITION_LOAD_DIFFICULTY_LEVEL") + id;
            RemoveBtn.gameObject.SetActive(true);

            NewTournamentObj.SetActive(false);
            SaveObj.SetActive(true);
        }
    }
    /// <summary>
    /// OnEvent
    /// Reset item
    /// </summary>
    public void OnRemoveBtnClick()
    {
        //Play sound
        MenuSoundManager.PlayBtnClick();

        // The lambda runs only when the manager's confirm popup reports a button, and only the
        // POSITIVE button deletes the save.
        vrcManager.ShowRemoveConfirmPopup((vrpScript, vrpButtons) =>
        {
            if (vrpButtons == En_DialogButtons.POSITIVE)
            {
                vrcManager.Pr_SaveManager.RemoveGame(vrcSaveInfo);

                // Clearing the reference first makes SetData draw the empty state at once.
                // RefreshAndReloadSaveSlots then destroys every row and rebuilds all five slots
                // from the updated save list.
                vrcSaveInfo = null;
                SetData(vrcSaveInfo);

                vrcManager.RefreshAndReloadSaveSlots(vrcGameType);
            }
        });
    }
    /// <summary>
    /// OnEvent
    /// </summary>
    public void OnSlotBtnClick()
    {
        //Play sound
        MenuSoundManager.PlayBtnClick();

        // A stored save is resumed. An empty slot goes to OnSaveSlotSelected, which opens the
        // tournament picker for TOURNAMENT and otherwise creates a quick match in this slot.
        if (vrcSaveInfo != null)
        {
            vrcManager.ResumeGame(vrcSaveInfo);
        }
        else
        {
            vrcManager.OnSaveSlotSelected(vrcGameType, vrcSlotId);
        }
    }

    private string GetNewGameText(TextManager vrpTextManager)
    {
        string txt = string.Empty;

        // Picks the text tag for the empty-slot label from the game type set in Init; NONE and
        // unknown values keep the empty string.
        switch (vrcGameType)
        {
            case En_GameType.NONE:
            default:
                break;
            case En_GameType.TOURNAMENT:
                txt = "COMPETITION_LOAD_NEW_TOURNAMENT";
                break;
            case En_GameType.QUICK_MATCH:
                txt = "COMPETITION_LOAD_NEW_QUICK_MATCH";
                break;
        }

        return vrpTextManager.Get(txt);
    }

    private string GetDifficultyLevelValue(TextManager vrpTextManager, En_DifficultyLevel vrpDifficultyLevel)
    {
        string val = string.Empty;

        // Maps the difficulty to its text tag; a value not listed keeps the empty string.
        switch (vrpDifficultyLevel)
        {
            case En_DifficultyLevel.EASY:
                val = "ŁATWY";
                break;
            case En_DifficultyLevel.NORMAL:
                val = "NORMALNY";
                break;
            case En_DifficultyLevel.HARD:
                val = "TRUDNY";
                break;
        }

        return vrpTextManager.Get(val);
    }

    private string GetTitle(TextManager vrpTextManager, GameSaveCompetitionInfo vrpSaveInfo)
    {
        string val = string.Empty;

        // Quick matches with a recorded opponent are titled "TeamA - TeamB" when both teams are
        // found. Every other case falls back to the competition type's display tag.
        switch (vrcGameType)
        {
            case En_GameType.QUICK_MATCH:
                {
                    long tsIdA = vrpSaveInfo.Pr_PlayerTeamId;
                    long? tsIdB = vrpSaveInfo.Pr_OpponentTeamId;

                    // A null opponent id means no opponent is stored yet, so only the competition
                    // name can be shown.
                    if (tsIdB == null)
                    {
                        val = vrpTextManager.Get(vrpSaveInfo.Pr_CompetitionType.GetCompetitionDisplayTag());
                    }
                    else
                    {
                        TeamInfoScript tsA = vrcManager.Pr_Teams.GetTeamViaId(tsIdA);
                        TeamInfoScript tsB = vrcManager.Pr_Teams.GetTeamViaId((long)tsIdB);

                        val = (tsA != null && tsB != null)
                            ? tsA.GetTeamNameForCurrentLanguage() + " - " + tsB.GetTeamNameForCurrentLanguage()
                            : vrpTextManager.Get(vrpSaveInfo.Pr_CompetitionType.GetCompetitionDisplayTag());
                    }
                }
                break;
            case En_GameType.NONE:
            case En_GameType.TOURNAMENT:
            default:
                {
                    val = vrpTextManager.Get(vrpSaveInfo.Pr_CompetitionType.GetCompetitionDisplayTag());
                }
                break;
        }

        return val;
    }

    #endregion Methods
}
