/*
 * Fills the exchange popup for the selected player's change entry: it creates one ChangePlayerObj
 * for each possible partner id with the popup Init overload, sets the title to the selected
 * player's translated position, and records that player in the manager as the 'from' side.
 * Clicking an item then reaches the manager's OnPlayerToBtnClick, which hides the popup. HidePopup
 * resets the 'from' id to -1 and destroys every spawned item, so each ShowPopup starts from an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChangePopupController : MonoBehaviour {

  #region Exposed to editor
  public Text TitleText;
  public GameObject ButtonPrefab;
  public GameObject ButtonContent;
  public GameObject PopupContent;
  #endregion

  #region Private attributes
  private TextManager vrcTextManager;
  private PlayerChangesScript vrcManager;
  #endregion

  //** --------------------------------------------- **
  //** Implement behaviour in MonoBehaviour methods **
  //** -------------------------------------------- **

  private void Awake() {
    vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
    // The manager is found by searching the scene; if several exist, this uses whichever one
    // FindObjectOfType returns.
    vrcManager = GameObject.FindObjectOfType<PlayerChangesScript>();
  }

  //** ----------------------------------------------------- **
  //** Exposed behaviour methods called from AnotherBehaviour **
  //** ----------------------------------------------------- **

  public void ShowPopup(TeamInfoScript vrpTeamData, PlayerChangeDataInfo vrpChangeInfo) {
    List<PlayerInfoScript> vrlPlayersToShow = GetPlayersToShow(vrpTeamData, vrpChangeInfo);

    PlayerInfoScript playerFrom = vrpTeamData.GetPlayerWithId(vrpChangeInfo.Pr_PlayerId);
    string vrlPlayerPositionTraduction = vrcTextManager.Get(playerFrom.GetPlayerPositionTag());
    TitleText.text = vrlPlayerPositionTraduction.ToUpper();

    //Instance of each item
    foreach (PlayerInfoScript vrlChangePlayerInfo in vrlPlayersToShow) {
      GameObject vrlButton = GameObject.Instantiate(ButtonPrefab, Vector3.zero, Quaternion.identity);
      vrlButton.GetComponent<RectTransform>().SetParent(ButtonContent.transform, false);
      ChangePlayerObj vrlChange = vrlButton.GetComponent<ChangePlayerObj>();
      InitPlayer(vrlChange, vrlChangePlayerInfo, vrcManager);
    }

    PopupContent.SetActive(true);
    // Set after the items exist. OnPlayerToBtnClick reads this id before it calls HidePopup, which
    // resets it to -1.
    vrcManager.SetPlayerFromId(vrpChangeInfo.Pr_PlayerId);
  }

  private void InitPlayer(ChangePlayerObj vrpPlayerObj, PlayerInfoScript vrpPlayer, PlayerChangesScript vrpManager) {
    vrpPlayerObj.Init(vrpPlayer, vrpManager);
  }

  private List<PlayerInfoScript> GetPlayersToShow(TeamInfoScript vrpTeam, PlayerChangeDataInfo vrpChangeInfo) {
    List<PlayerInfoScript> vrlPlayers = new List<PlayerInfoScript>();
    // The order of this list sets the order of the popup items, and each id's lookup result is
    // added as it is returned.
    List<long> vrlPlayersToPutOut = vrpChangeInfo.Pr_PossibleChangesWithPlayersId;

    foreach (long vrlPlayerId in vrlPlayersToPutOut) {
      vrlPlayers.Add(vrpTeam.GetPlayerWithId(vrlPlayerId));
    }

    return vrlPlayers;
  }

  public void HidePopup() {
    //reset player id
    vrcManager.SetPlayerFromId(-1);

    PopupContent.SetActive(false);
    this.DestroyAllChild();
  }

  public bool IsVisibile() {
    return PopupContent.activeInHierarchy;
  }

  /// <summary>
  /// Call on close btn click
  /// </summary>
  public void OnCloseBtnClick() {
    MenuSoundManager.PlayBtnClick(true);
    this.HidePopup();
  }

  //** ------------------------------- **
  //** Internal implementation methods **
  //** ------------------------------- **
  private void DestroyAllChild() {
    // The child count is read once. Destroy takes effect only at the end of the frame, so the
    // indices stay valid while the loop runs.
    for(int i = 0, l = this.ButtonContent.transform.childCount; i < l; i++) {
      Destroy(this.ButtonContent.transform.GetChild(i).gameObject);
    }
  }
}
