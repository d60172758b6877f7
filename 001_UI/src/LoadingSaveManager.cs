#region NAMESPACES
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#endregion

/// <summary>
/// Owns the save-slot popup and the tournament selection view, and creates or resumes games from
/// them.
/// </summary>
public class LoadingSaveManager : MonoBehaviour, I_BaseUI
{
    #region Public Attributes

    public GameSaveManager Pr_SaveManager { get; internal set; }
    public TeamsDataManager Pr_Teams { get; internal set; }

    public Text SavePopupTitle = null;
    public GameObject SavePopupContent = null;

    public GameObject SelectTournamentViewContent = null;
    public GameObject SaveRowsContent = null;
    public GameObject SelectTournamentRowsContent = null;
    public GameObject SaveSlotItemPrefab = null;
    public GameObject TournamentSlotItemPrefab = null;
    public GameObject LoadingScreen = null;
    public DialogTwoButtonsController RemoveSaveConfirmPopup = null;

    #endregion

    #region Private Attributes
    private List<GameObject> vrcSlots = null;
    private Action<DialogBase, En_DialogButtons> vrcRemoveCallback = null;
    #endregion

    #region Methods

    /// <summary>
    /// Init manager
    /// </summary>
    private void Awake()
    {
        // Both managers are looked up once in Awake, so they must already be in the scene when
        // this object wakes.
        Pr_SaveManager = FindObjectOfType<GameSaveManager>();
        Pr_Teams = FindObjectOfType<TeamsDataManager>();
        vrcSlots = new List<GameObject>();
    }
    /// <summary>
    /// Load save info
    /// </summary>
    /// <param name="vrpType">game type to load</param>
    /// <returns>List of save info or empty list</returns>
    private List<GameSaveInfo> LoadGameSaveList(En_GameType vrpType)
    {
        List<GameSaveInfo> gameSaveList = Pr_SaveManager.GetSavedGamesListByGameType(vrpType);
        return gameSaveList;
    }
    /// <summary>
    /// Refresh and reload save slots
    /// </summary>
    /// <param name="vrpType">game type</param>
    public void RefreshAndReloadSaveSlots(En_GameType vrpType)
    {
        List<GameSaveInfo> gameSaveList = LoadGameSaveList(vrpType);
        ReloadSaveSlots(gameSaveList, vrpType);
    }
    /// <summary>
    /// Reload all save slots content
    /// </summary>
    /// <param name="vrpGameSaveInfoList">save info list</param>
    /// <param name="vrpType">game save type</param>
    private void ReloadSaveSlots(List<GameSaveInfo> vrpGameSaveInfoList, En_GameType vrpType)
    {
        // Every existing row is destroyed and the cache cleared, so the loop below always
        // instantiates fresh rows.
        DestroyAllChildOnSaveContent();

        // Max number of slots
        for (int vrlIndex = 0; vrlIndex < 5; vrlIndex++)
        {
            // Get game save if exists
            GameSaveInfo vrlGSI = vrpGameSaveInfoList.Find((vrlSI) => vrlSI.Pr_Slot == vrlIndex);

            GameObject vrlInstantiatedSave = null;

            // get slots if already created
            if(vrcSlots.Count > vrlIndex)
            {
                vrlInstantiatedSave = vrcSlots[vrlIndex];
            }

            // Not already instantiated
            if (vrlInstantiatedSave == null)
            {
                vrlInstantiatedSave = Instantiate(SaveSlotItemPrefab);
                vrlInstantiatedSave.transform.SetParent(SaveRowsContent.transform, false);

                vrcSlots.Add(vrlInstantiatedSave);
            }

            // Init slot item with or not save info
            LoadingSaveItem vrlItem = vrlInstantiatedSave.GetComponent<LoadingSaveItem>();
            vrlItem.Init(vrlIndex, this, vrlGSI, vrpType);
        }
    }
    /// <summary>
    /// Reload tournament slot item contents
    /// </summary>
    /// <param name="vrpSaveSlotId">save slot id</param>
    private void ReloadTournamenSlots(int vrpSaveSlotId)
    {
        DestroyAllChildOnTournamentContent();

        // One row per tournament type reported for the TOURNAMENT game type, in that list's order.
        List<En_TeamCompetitionType> vrlTournaments = GameSaveManager.GetCompetitionTypeByGameType(En_GameType.TOURNAMENT);

        for (int vrlIndex = 0; vrlIndex < vrlTournaments.Count; vrlIndex++)
        {
            En_TeamCompetitionType vrlType = vrlTournaments[vrlIndex];

            GameObject vrlInstantiateSlot = null;

            // Instantiate
            vrlInstantiateSlot = Instantiate(TournamentSlotItemPrefab);
            vrlInstantiateSlot.transform.SetParent(SelectTournamentRowsContent.transform, false);

            // Setup
            SelectTournamentItem vrlItem = vrlInstantiateSlot.GetComponent<SelectTournamentItem>();
            vrlItem.Init(vrlIndex, vrpSaveSlotId, this, vrlType);
        }
    }
    /// <summary>
    /// Check if a save game with quick match has been launched in case it's already created skip slot selection
    /// </summary>
    public bool StartNewQuickMatch()
    {
        // Invalid saves are removed first so they neither count as existing saves nor appear as
        // slots.
        Pr_SaveManager.RemoveInvalidSave();

        List<GameSaveInfo> vrlGameSaveList = LoadGameSaveList(En_GameType.QUICK_MATCH);

        // No save to launch, create game
        if (vrlGameSaveList.Count == 0)
        {
            AddNewGame(En_TeamCompetitionType.QuickMatch);
            return true;
        }

        // Refresh slots
        ReloadSaveSlots(vrlGameSaveList, En_GameType.QUICK_MATCH);
        SetPopupTitle("SZYBKI MECZ");

        // Show save or new
        SavePopupContent.SetActive(true);

        return false;
    }
    /// <summary>
    /// Check if a save game with tournament has been launched in case it's already created skip slot selection
    /// </summary>
    public bool StartNewTournament()
    {
        Pr_SaveManager.RemoveInvalidSave();

        List<GameSaveInfo> vrlGameSaveList = LoadGameSaveList(En_GameType.TOURNAMENT);

        // No save to launch, create game
        if (vrlGameSaveList.Count == 0)
        {
            // With no tournament save the picker opens for slot 0; false is returned since no game
            // was created yet.
            OnSaveSlotSelected(En_GameType.TOURNAMENT);
            return false;
        }

        // Refresh slots
        ReloadSaveSlots(vrlGameSaveList, En_GameType.TOURNAMENT);
        SetPopupTitle("TURNIEJ");

        // Show save or new
        SavePopupContent.SetActive(true);

        return false;
    }

    /// <summary>
    /// Hide save popup and tournament selection
    /// </summary>
    public void Hide()
    {
        HideSavePopup();
        HideSelectTournamentView();
    }
    /// <summary>
    /// hide save popup
    /// </summary>
    private void HideSavePopup()
    {
        SavePopupContent.SetActive(false);
    }
    /// <summary>
    /// Hide select tournament view
    /// </summary>
    private void HideSelectTournamentView()
    {
        SelectTournamentViewContent.SetActive(false);
    }
    /// <summary>
    /// Check if save popup and tournament selection are visible
    /// </summary>
    /// <returns>visibility</returns>
    public bool IsVisible()
    {
        return IsSavePopupVisible() || IsSelectTournamentViewVisible();
    }
    /// <summary>
    ///Check if save popup is visible
    /// </summary>
    /// <returns>visibility</returns>
    private bool IsSavePopupVisible()
    {
        return SavePopupContent.activeInHierarchy;
    }
    /// <summary>
    /// Check if Select tournament view is visible
    /// </summary>
    /// <returns>visibility</returns>
    private bool IsSelectTournamentViewVisible()
    {
        return SelectTournamentViewContent.activeInHierarchy;
    }
    /// <summary>
    /// OnEvent
    /// </summary>
    /// <returns>handled</returns>
    public bool OnHardwareBackBtnPressed(bool vrpWithSound = false)
    {
        // An open confirm dialog takes the back press first, so back closes the innermost layer.
        if(RemoveSaveConfirmPopup.OnHardwareBackButtonClick())
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick();
            }
            return true;
        }

        if (IsVisible())
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick();
            }

            // The tournament view is checked before the save popup because it is shown on top of
            // it.
            if (IsSelectTournamentViewVisible())
            {
                // close tournament view
                HideSelectTournamentView();
                return true;
            }
            if (IsSavePopupVisible())
            {
                // close save popup
                HideSavePopup();
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// OnEvent
    /// </summary>
    public void OnCloseBtnClick()
    {
        //Play sound
        MenuSoundManager.PlayBtnClick();

        if (IsSelectTournamentViewVisible())
        {
            HideSelectTournamentView();
        }
        else if (IsSavePopupVisible())
        {
            HideSavePopup();
        }
    }

    public void Show()
    {
    }

    /// <summary>
    /// Set save popup title
    /// </summary>
    /// <param name="vrpTag">tag in the text file</param>
    private void SetPopupTitle(string vrpTag)
    {

        TextManager tmSharedRef = null;
        tmSharedRef = (TextManager)SceneLoader.GetParams("keyTextManager");

        SavePopupTitle.text = tmSharedRef.Get(vrpTag).ToUpper();
    }

    /// <summary>
    /// Reset tournament slot contents
    /// </summary>
    private void DestroyAllChildOnTournamentContent()
    {
        int vrlCount = SelectTournamentRowsContent.transform.childCount;

        // Destroy is deferred to the end of the frame, so childCount and the indexes stay valid
        // while looping.
        for (int vrlIndex = 0; vrlIndex < vrlCount; vrlIndex++)
        {
            Destroy(SelectTournamentRowsContent.transform.GetChild(vrlIndex).gameObject);
        }
    }
    /// <summary>
    /// Reset save slot contents
    /// </summary>
    private void DestroyAllChildOnSaveContent()
    {
        int vrlCount = SaveRowsContent.transform.childCount;

        for (int vrlIndex = 0; vrlIndex < vrlCount; vrlIndex++)
        {
            Destroy(SaveRowsContent.transform.GetChild(vrlIndex).gameObject);
        }

        vrcSlots.Clear();
    }

    /// <summary>
    /// OnEvent
    /// </summary>
    /// <param name="vrpGameType"></param>
    /// <param name="vrpSaveSlotId"></param>
    public void OnSaveSlotSelected(En_GameType vrpGameType, int vrpSaveSlotId = 0)
    {
        if (vrpGameType == En_GameType.TOURNAMENT)
        {
            ReloadTournamenSlots(vrpSaveSlotId);
            SelectTournamentViewContent.SetActive(true);
        }
        else
        {
            AddNewGame(En_TeamCompetitionType.QuickMatch, vrpSaveSlotId);
        }
    }

    /// <summary>
    /// Method to create a new game
    /// </summary>
    /// <param name="vrpType">game type</param>
    /// <param name="vrpSaveSlotId">save slot id</param>
    public void AddNewGame(En_TeamCompetitionType vrpType, int vrpSaveSlotId = 0)
    {
        // The new game is made current before the quick-match match is created, since that call
        // works on the current competition.
        GameSaveInfo vrlGSI = Pr_SaveManager.AddNewGame(vrpType, vrpSaveSlotId);
        Pr_SaveManager.SetCompetitionAsCurrent(vrlGSI);

        // For quick mathc create a match
        if (vrpType == En_TeamCompetitionType.QuickMatch)
        {
            Pr_SaveManager.CreateMatchForCurrentCompetition();
        }

        Hide();
        // Every new game goes to DifficultyScene with its game type as parameter: QUICK_MATCH for
        // quick matches, TOURNAMENT otherwise.
        SceneLoader.LoadScene("DifficultyScene", "keyGameType", vrpType == En_TeamCompetitionType.QuickMatch ? En_GameType.QUICK_MATCH : En_GameType.TOURNAMENT);
    }
    /// <summary>
    /// Method to resume a save game
    /// </summary>
    /// <param name="vrpSaveInfo">save info</param>
    public void ResumeGame(GameSaveInfo vrpSaveInfo)
    {
        Pr_SaveManager.SetCompetitionAsCurrent(vrpSaveInfo);

        // The loading screen is shown only when the save manager reports that it is going to a
        // scene.
        bool vrlGoToScene = Pr_SaveManager.LoadCurrentCompetitionAndGoToScene();

        Hide();
        LoadingScreen.SetActive(vrlGoToScene);
    }

    /// <summary>
    /// OnEvent
    /// Show remove confir popup
    /// </summary>
    /// <param name="vrpCallback">function callback to confirm erase</param>
    public void ShowRemoveConfirmPopup(Action<DialogBase, En_DialogButtons> vrpCallback)
    {
        vrcRemoveCallback = vrpCallback;
        RemoveSaveConfirmPopup.SetDialogVisible(true);
        // The handler subscribes on every show and unsubscribes on the first button press, so one
        // press runs one callback.
        RemoveSaveConfirmPopup.Ev_Buttons += OnRemovePopupBtnClick;
    }
    /// <summary>
    /// OnEvent
    /// </summary>
    /// <param name="vrpScript"></param>
    /// <param name="vrpButtons"></param>
    private void OnRemovePopupBtnClick(DialogBase vrpScript, En_DialogButtons vrpButtons)
    {
        RemoveSaveConfirmPopup.Ev_Buttons -= OnRemovePopupBtnClick;
        if (vrcRemoveCallback != null)
        {
            // The stored callback is not cleared, so it stays until the next
            // ShowRemoveConfirmPopup replaces it.
            vrcRemoveCallback(vrpScript, vrpButtons);
        }
    }
    #endregion Methods
}
