using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerChangesScript : MonoBehaviour, I_BaseUI {

  #region Exposed to editor
  public ChangePlayerObj[] StadiumPlayers;
  public ChangePlayerObj[] ReservePlayers;
  public GameObject Content;

  public ChangePopupController ChangePopupController;
  //Warning
  public DialogButtonOkTitle ChangeWarningPopup;

  public InstructionPanelManager InstructionPanelManager;

  public Image PlayerTeamFlag;
  public Text PlayerTeamName;
  #endregion

  #region Public event delegate definition
  public delegate void OnEventPlayerChange(long vrpStadiumPlayer, long vrpReservePlayer, bool vrpStadiumPlayerFirst);
  public event OnEventPlayerChange Ev_PlayerChange;
  #endregion

  #region Private attributes
  //Data to use it
  private List<PlayerChangeDataInfo> vrcCurrentPlayerChangeInfo;

  //Current selected player
  private long vrcPlayerFromId = -1;
  #endregion

  #region Public properties
  public GameRules Pr_GameRules { get; internal set; }

  public TeamChangeController Pr_ChangeController { get { return Pr_Team.Pr_Change; } }
    #endregion

    #region Current team
    public TeamScript Pr_Team {
    get {
      // The user's team is TeamUp only when its id matches the saved player team id. Every other
      // id gives TeamDown.
      long vrlPlayerTeamId = Pr_GameRules.Pr_SavedGame.Pr_Result.Pr_PlayerTeamId;
      return vrlPlayerTeamId != Pr_GameRules.Pr_TeamUp.Pr_TeamInfo.Pr_TeamId ? Pr_GameRules.Pr_TeamDown : Pr_GameRules.Pr_TeamUp;
    }
  }
  public GameSaveTeamInfo Pr_TeamInfoSave { get { return Pr_Team.Pr_TeamInfo; } }
    #endregion

    //** --------------------------------------------- **
    //** Implement behaviour in MonoBehaviour methods **
    //** -------------------------------------------- **

    private void Awake() {
    Pr_GameRules = GameObject.FindObjectOfType<GameRules>();
  }

  /// <summary>
  /// Set where the player is
  /// </summary>
  private void SetPlayerTeamData() {
    TeamInfoScript vrlTeam = this.Pr_Team.Pr_TeamInfo.Pr_Team;
    PlayerTeamFlag.sprite = UnityEngine.Resources.Load<Sprite>(Constants.GetFlagPath(vrlTeam.Pr_FlagFileName));
    PlayerTeamName.text = vrlTeam.GetTeamNameForCurrentLanguage().ToUpper();
  }

  private void InitPlayers() {
    //Teams are Init in teams script

    //Init all players
    List<ChangePlayerObj> vrlPlayers = StadiumPlayers.Concat(ReservePlayers).ToList();
    foreach(ChangePlayerObj vrlPlayerObj in vrlPlayers) {
      // A slot with no change entry for its position stays uninitialised. It does not subscribe to
      // swaps, and its clicks do nothing.
      PlayerChangeDataInfo vrlPlayerChangeData = vrcCurrentPlayerChangeInfo.Find(vrlInfo => vrlInfo.Pr_CurrentPosition == vrlPlayerObj.Position);
      if(vrlPlayerChangeData != null){
        vrlPlayerObj.Init(vrlPlayerChangeData, this);
      } 
    }
  }

  //** ----------------------------------------------------- **
  //** Exposed behaviour methods called from AnotherBehaviour **
  //** ----------------------------------------------------- **

  //Call UI methods implemented by I_BaseUI
  public void Show() {
    SetPlayerTeamData();
    // The change data is loaded before the players are set up, because Init reads it for the
    // indicators.
    ReloadPlayerChangeInfo();
    InitPlayers();

    Content.SetActive(true);
  }

  public void Hide() {
    Content.SetActive(false);
  }

  public bool IsVisible() {
    return Content.activeInHierarchy;
  }

  private void ShowWarningPopup(En_ChangeCancelReason vrpCancelReason) {
    string vrlTitleTag = string.Empty;
    string vrlContentTag = string.Empty;
    GetWarningTextAndTitleTagByChangeCancelReason(vrpCancelReason, out vrlTitleTag, out vrlContentTag);

    this.ChangeWarningPopup.SetContentTranslationText(vrlContentTag);
    this.ChangeWarningPopup.SetTitleTranslation(vrlTitleTag);
    this.ChangeWarningPopup.SetDialogVisible(true);
  }

  //** ------------------------------ **
  //** Public methods called from UI  **
  //** ------------------------------ **

  /// <summary>
  /// Call on player fromBtnClick
  /// If player has possible change and is the players allowed number then open selector else show warning
  /// </summary>
  /// <param name="vrpPlayerFromId"></param>
  public void OnPlayerFromBtnClick(long vrpPlayerFromId) {
    //PlayerId is the ID of the player owner
    PlayerChangeDataInfo vrlSelectedPlayer = vrcCurrentPlayerChangeInfo.Find(vrlInfo => vrlInfo.Pr_PlayerId == vrpPlayerFromId);

    //If player has no possible change
    if (!IsPossibileChange(vrlSelectedPlayer)) {
      // If no entry matches the id, vrlSelectedPlayer is null and this check throws.
      ShowWarningPopup(vrlSelectedPlayer.Pr_ChangeCancelReason);
      return;
    }

    TeamInfoScript vrlTeamInfo = this.Pr_Team.Pr_TeamInfo.Pr_Team;
    ChangePopupController.ShowPopup(vrlTeamInfo, vrlSelectedPlayer);
  }

  /// <summary>
  /// Call on player ToBtnClick
  /// </summary>
  /// <param name="vrpPlayerToId"></param>
  public void OnPlayerToBtnClick(long vrpPlayerToId) {
    long vrlPlayerFromId = this.vrcPlayerFromId;
    long vrlPlayerToId = vrpPlayerToId;

    // Hiding the popup resets vrcPlayerFromId to -1, so the field is copied into a local first.
    ChangePopupController.HidePopup();

    PlayerChangeDataInfo vrlInfoPlayerFrom = vrcCurrentPlayerChangeInfo.Find(vrlChangeInfo => vrlChangeInfo.Pr_PlayerId == vrlPlayerFromId);

    // The clicked outgoing player may be on the court or on the bench, so the pair is ordered as
    // court id then bench id, whichever side was clicked.
    long vrlStadiumPlayerId = vrlInfoPlayerFrom.Pr_CurrentPosition.IsReservePosition() ? vrlPlayerToId : vrlPlayerFromId;
    long vrlReservePlayerId = vrlInfoPlayerFrom.Pr_CurrentPosition.IsReservePosition() ? vrlPlayerFromId : vrlPlayerToId;

    Pr_ChangeController.AddPlayersToChange(vrlStadiumPlayerId, vrlReservePlayerId);

    // The data must be reloaded before the event is raised, because the handlers recompute the
    // indicators from it.
    ReloadPlayerChangeInfo();

    if (Ev_PlayerChange != null) {
      //Notify players objects
      Ev_PlayerChange(vrlStadiumPlayerId, vrlReservePlayerId, !vrlInfoPlayerFrom.Pr_CurrentPosition.IsReservePosition());
    }
  }


  /// <summary>
  /// Call on info btn click
  /// Show instruction panel
  /// </summary>
  public void OnInfoBtnClick() {
    this.InstructionPanelManager.ShowInstructionPanel();
  }

  public void OnBackBtnClick() {
    Hide();
  }

  //** ------------------------------- **
  //** Internal implementation methods **
  //** ------------------------------- **

  /// <summary>
  /// On call player has possible change then is possible change
  /// </summary>
  /// <param name="vrpInfo">Info to check</param>
  /// <returns>true if possible change</returns>
  private bool IsPossibileChange(PlayerChangeDataInfo vrpInfo) {
    return !(vrpInfo.Pr_PossibleChangesWithPlayersId.Count == 0);
  }

  /// <summary>
  /// Call to change controller to know current players change info
  /// </summary>
  private void ReloadPlayerChangeInfo() {
    vrcCurrentPlayerChangeInfo = Pr_ChangeController.GetPlayersChangesDataInfo();
  }

  public void SetPlayerFromId(long vrpPlayerId) {
    this.vrcPlayerFromId = vrpPlayerId;
  }

  private void GetWarningTextAndTitleTagByChangeCancelReason(En_ChangeCancelReason vrpReason, out string vrpTitleTag, out string vrpTextTag) {
    vrpTextTag = string.Empty;
    vrpTitleTag = "INVALID_CHANGE_TITLE";

    switch (vrpReason) {

      case En_ChangeCancelReason.TwoLiberoOnField:
      case En_ChangeCancelReason.ReverseChangeTwoLiberoOnField:
        vrpTextTag = "INVALID_CHANGE_2_LIBERO_WRN_MSG";
        break;

      case En_ChangeCancelReason.LiberoInFront:
        vrpTextTag = "AutomaticChangeLiberoInFrontPopup_Msg";
        break;

      case En_ChangeCancelReason.PlayerLimitChanges:
      case En_ChangeCancelReason.HasReverseChange:
      case En_ChangeCancelReason.PlayerIsWaitingForChange:
      case En_ChangeCancelReason.LiberoForLibero:
      default:
        // Every other reason, including ones added later, falls back to this text.
        vrpTextTag = "This player has already used change limit";
        break;
    }
  }

  #region Indicators
  /// <summary>
  /// Check if can see the reverse change indicator on position
  /// The indicator be seen if has reverse greater than zero and isn't waiting for change in that position
  /// </summary>
  /// <param name="vrpPosition">position to check</param>
  /// <returns></returns>
  public bool CheckIfCanShowReverseChangesIndicatorOnPosition(En_PositionInMatch vrpPosition) {
    PlayerChangeDataInfo vrlInfoOnPosition = vrcCurrentPlayerChangeInfo.Find(vrlInfo => vrlInfo.Pr_CurrentPosition == vrpPosition);
    // While a waiting change is pending, the reverse indicator is hidden. That lets the waiting
    // clock take its place.
    return vrlInfoOnPosition != null && (vrlInfoOnPosition.Pr_HasReverseChange && !vrlInfoOnPosition.Pr_IsWaitingForChange);
  }

  /// <summary>
  /// Check if can see the automatic change indicator on position
  /// The indicator be seen if has automatic greater than zero in that position
  /// </summary>
  /// <param name="vrpPosition">position to check</param>
  /// <returns></returns>
  public bool CheckIfCanShowAutomaticChangesIndicatorOnPosition(En_PositionInMatch vrpPosition) {
    List<En_PositionInMatch> vrlPositionWithAutomaticChange = Pr_ChangeController.GetAutomaticChangesPositions();
    return vrlPositionWithAutomaticChange.Contains(vrpPosition);
  }

  /// <summary>
  /// Check if can see the waiting for change indicator on position
  /// The indicator be seen if has waiting greater than zero in that position
  /// </summary>
  /// <param name="vrpPosition">position to check</param>
  /// <returns></returns>
  public bool CheckIfCanShowWaitingChangesIndicatorOnPosition(En_PositionInMatch vrpPosition) {
    PlayerChangeDataInfo vrlInfoOnPosition = vrcCurrentPlayerChangeInfo.Find(vrlInfo => vrlInfo.Pr_CurrentPosition == vrpPosition);
    // A position with no change entry gives null here, as in the reverse check above.
    return vrlInfoOnPosition != null && vrlInfoOnPosition.Pr_IsWaitingForChange;
  }
  #endregion

  /// <summary>
  /// Layers are closed from the top down: instructions, then the popup, then the warning, then this
  /// screen. One press closes only one layer. Returning false means nothing was open to close.
  /// </summary>
  public bool OnHardwareBackBtnPressed(bool vrpWithSound = false) {
    if (InstructionPanelManager.OnHardwareButtonBackPressed()) {
      if (vrpWithSound) MenuSoundManager.PlayBtnClick(true);
      return true;
    }

    if (ChangePopupController.IsVisibile()) {
      if (vrpWithSound) MenuSoundManager.PlayBtnClick(true);
      ChangePopupController.HidePopup();
      return true;
    }

    if (ChangeWarningPopup.OnHardwareBackButtonClick()) {
      if (vrpWithSound) MenuSoundManager.PlayBtnClick(true);
      return true;
    }

    if (IsVisible()) {
      if (vrpWithSound) MenuSoundManager.PlayBtnClick(true);
      Hide();
      return true;
    }

    return false;
  }
}
