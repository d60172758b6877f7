/*
 * Drives one player item, either a slot on the changes screen or an entry in the exchange popup,
 * against the shared PlayerChangesScript. The slot overload of Init resolves the player, fills the
 * name and translated position, sets the change indicators without animation and subscribes to the
 * manager's player-change event; the popup overload only fills the text and marks the item as a
 * popup entry. Clicks reach the manager as a 'from' or a 'to' selection, depending on that mark.
 * When the manager raises a swap that involves this slot, the item builds a flow that fades out,
 * replaces the text and fades back in, then refreshes the indicators and plays the flow. Both
 * tween flows are kept in fields so that a new run or OnDispose can stop the one before it.
 */
using Polenter.Serialization;
using System;
using UnityEngine;
using UnityEngine.UI;

//This script is the default behaviour on a changes popup player item and ingame player
public class ChangePlayerObj : MonoBehaviour {

  #region Exposed to editor
  /// <summary>
  /// Id of the player currently shown. InitInternal overwrites it, so after a swap it holds the
  /// incoming player's id, and later swap events are matched against that id.
  /// </summary>
  public long PlayerId;
  public Text PlayerNameText;
  public Text PlayerPositionText;
  /// <summary>
  /// Slot position set in the editor and never changed by Init. It picks this slot's change entry
  /// in InitPlayers and decides whether OnPlayerChange treats the item as a reserve slot or a field
  /// slot.
  /// </summary>
  public En_PositionInMatch Position;

  //Indicators: Black for reverse change, blue for change back and waiting for change is a clock
  public Image ReverseChangeIndicator;
  public Image AutomaticChangeIndicator;
  public Image WaitingChangeIndicator;

  //I'm on Popup
  public bool FromExchangePopup = false;
  #endregion

  #region Protected attributes
  //Manager reference and player info
  protected PlayerChangesScript vrcManager;

  //Go tween object for animation
  protected GoTweenFlow vrcPlayerAnimFlow;
  /// <summary>
  /// Kept apart from the player flow so the indicator fades can be stopped or restarted without
  /// cutting the name fade. Each flow field is set to null when its flow completes or is stopped.
  /// </summary>
  protected GoTweenFlow vrcIndicatorFlow;

  //Base size for player name and position font to use if you click on a change item
  private int vrcPlayerNameBaseFontSize;
  private int vrcPlayerPositionBaseFontSize;
  #endregion

  //** --------------------------------------------- **
  //** Implement behaviour in MonoBehaviour methods **
  //** -------------------------------------------- **

  private void Start() {
    // The sizes are read once, outside any tween, so the font grow-and-shrink goes back to the
    // editor size and not to a size left over from a stopped animation.
    vrcPlayerNameBaseFontSize = PlayerNameText.fontSize;
    vrcPlayerPositionBaseFontSize = PlayerPositionText.fontSize;
  }

  //Init when I'm on cambiosBanca/Stadium
  public virtual PlayerInfoScript Init(PlayerChangeDataInfo vrpPlayerChangeInfo, PlayerChangesScript vrpManager) {
    vrcManager = vrpManager;

    PlayerInfoScript vrlInfo = null;

    // The player is looked up in the saved team info first. Any exception thrown there, including
    // one from reading Pr_Info, falls back to the team's own roster lookup.
    try {
      vrlInfo = vrpManager.Pr_TeamInfoSave.FindPlayerWithIdInList(vrpPlayerChangeInfo.Pr_PlayerId).Pr_Info;
    } catch (Exception) {
      vrlInfo = vrpManager.Pr_TeamInfoSave.Pr_Team.GetPlayerWithId(vrpPlayerChangeInfo.Pr_PlayerId);
    }

    InitInternal(vrlInfo);
    // Slots start with the indicators snapped to the manager's current state, with no fade. This
    // needs vrcManager, which is set above.
    SetIndicatorsVisible(false);
    // The subscription is removed in OnDispose. Calling Init twice subscribes twice, and each
    // swap then animates twice.
    vrcManager.Ev_PlayerChange += OnPlayerChange;

    return vrlInfo;
  }

  /// <summary>
  /// Only the reserve slot showing the reserve id and the field slot showing the field id react,
  /// and each takes the other player's data. The flag is inverted for the reserve side, which
  /// staggers the two sides: when vrpStadiumPlayerFirst is true the field slot starts at 0 s and
  /// the reserve slot at 0.3 s, and the other way round when it is false.
  /// </summary>
  private void OnPlayerChange(long vrpFromStadiumPlayerId, long vrpFromReservePlayerId, bool vrpStadiumPlayerFirst) {
    bool vrlIsReservePlayer = Position.IsReservePosition();
    if (vrlIsReservePlayer && vrpFromReservePlayerId == this.PlayerId) {
      PlayerInfoScript vrlPlayer = vrcManager.Pr_Team.Pr_TeamInfo.Pr_Team.GetPlayerWithId(vrpFromStadiumPlayerId);
      this.PrepareAnimateExchange(vrlPlayer, !vrpStadiumPlayerFirst);
      AnimateExchange();
    } else if (!vrlIsReservePlayer && vrpFromStadiumPlayerId == this.PlayerId) {
      PlayerInfoScript vrlPlayer = vrcManager.Pr_Team.Pr_TeamInfo.Pr_Team.GetPlayerWithId(vrpFromReservePlayerId);
      this.PrepareAnimateExchange(vrlPlayer, vrpStadiumPlayerFirst);
      AnimateExchange();
    }
  }

  //To use in exchange Popup
  public void Init(PlayerInfoScript vrpPlayerInfo, PlayerChangesScript vrpManager) {
    // Popup items neither subscribe to Ev_PlayerChange nor set indicators, so removing the handler
    // in OnDispose has no effect for them, and their clicks go down the 'to' path.
    FromExchangePopup = true;
    vrcManager = vrpManager;
    InitInternal(vrpPlayerInfo);
  }

  private void InitInternal(PlayerInfoScript vrpPlayerInfo) {
    //Set Id 
    PlayerId = vrpPlayerInfo.Pr_Id;

    //Init UI
    PlayerNameText.text = vrpPlayerInfo.Pr_Name.ToUpper();

    // The position label is the translation of the player's own position tag, not of the slot's
    // Position.
    TextManager vrlTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
    PlayerPositionText.text = vrlTextManager.Get(vrpPlayerInfo.GetPlayerPositionTag());
  }

  /// <summary>
  /// on player btn click
  /// </summary>
  public void OnPlayerBtnClick() {
    MenuSoundManager.PlayBtnClick(true);
    // Without a manager, as on an item that was never initialised, the click only plays the sound.
    if (vrcManager != null) {
      if (FromExchangePopup) {
        vrcManager.OnPlayerToBtnClick(this.PlayerId);
      } else {
        vrcManager.OnPlayerFromBtnClick(this.PlayerId);
      }
    }
  }

  //** ------------------------------- **
  //** Internal implementation methods **
  //** ------------------------------- **

  /// <summary>
  /// Set indicator to visible
  /// </summary>
  /// <param name="vrpWithAnim"> with or without animation</param>
  private void SetIndicatorsVisible(bool vrpWithAnim = true) {
    // All three flags come from the manager's current change info, so that info must be reloaded
    // before this runs; OnPlayerToBtnClick reloads it before it raises the swap event.
    bool vrlHasAutomaticChange = vrcManager.CheckIfCanShowAutomaticChangesIndicatorOnPosition(this.Position);
    bool vrlHasReverseChange = vrcManager.CheckIfCanShowReverseChangesIndicatorOnPosition(this.Position);
    bool vrlWaitingForReverseChange = vrcManager.CheckIfCanShowWaitingChangesIndicatorOnPosition(this.Position);

    if (vrpWithAnim) {
      StopIndicatorAnim();
      // A null tween means that indicator is already in the wanted state, so it is left out of the
      // flow.
      GoTween vrlAnimationAutomaticChange = PrepareAnimationIndicator(vrlHasAutomaticChange, AutomaticChangeIndicator);
      GoTween vrlAnimationReverseChange = PrepareAnimationIndicator(vrlHasReverseChange, ReverseChangeIndicator);
      GoTween vrlAnimationWaitingForReverseChange = PrepareAnimationIndicator(vrlWaitingForReverseChange, WaitingChangeIndicator);
      
      vrcIndicatorFlow = new GoTweenFlow();

      //Fist insert automatic if it has automatic change
      float vrlBaseForNextAnimationDuration = 0;
      // Indicators that do change are staggered 0.3 s apart, and each fade lasts 0.2 s. Example:
      // automatic appears, reverse disappears and waiting stays as it is, so automatic fades at 0
      // s and reverse at 0.3 s.
      if (vrlAnimationAutomaticChange != null) {
        vrcIndicatorFlow.insert(vrlBaseForNextAnimationDuration, vrlAnimationAutomaticChange);
        vrlBaseForNextAnimationDuration += 0.3f;
      }

      //then check if has reverse - if it has then if is waiting for reverse put first waiting otherwise 'normal'
      //if it doesn't have then insert normal then waiting for reverse
      if (vrlHasReverseChange && !vrlWaitingForReverseChange) {
        // In this branch the waiting tween can only hide, so the clock fades out before the
        // reverse indicator fades in.
        if (vrlAnimationWaitingForReverseChange != null) {
          vrcIndicatorFlow.insert(vrlBaseForNextAnimationDuration, vrlAnimationWaitingForReverseChange);
          vrlBaseForNextAnimationDuration += 0.3f;
        }

        if (vrlAnimationReverseChange != null) {
          vrcIndicatorFlow.insert(vrlBaseForNextAnimationDuration, vrlAnimationReverseChange);
        }
      } else {
        if (vrlAnimationReverseChange != null) {
          //we want the indicators one by one
          vrcIndicatorFlow.insert(vrlBaseForNextAnimationDuration, vrlAnimationReverseChange);
          vrlBaseForNextAnimationDuration += 0.3f;
        }

        if (vrlAnimationWaitingForReverseChange != null) {
          vrcIndicatorFlow.insert(vrlBaseForNextAnimationDuration, vrlAnimationWaitingForReverseChange);
        }
      }

      // With unscaled time the fades keep running even when Time.timeScale is 0.
      vrcIndicatorFlow.useUnscaledTime(true);
      // Clearing the field on completion lets StopIndicatorAnim skip a flow that has already
      // finished.
      vrcIndicatorFlow.setOnCompleteHandler(x => {
        vrcIndicatorFlow = null;
      });

      vrcIndicatorFlow.play();
    } else {
      // No fade here: the active state is set directly, as on the first Init.
      AutomaticChangeIndicator.gameObject.SetActive(vrlHasAutomaticChange);
      ReverseChangeIndicator.gameObject.SetActive(vrlHasReverseChange);
      WaitingChangeIndicator.gameObject.SetActive(vrlWaitingForReverseChange);
    }
  }

  private GoTween PrepareAnimationIndicator(bool vrpVisible, Image vrpIndicatorImage) {
    // The check uses activeInHierarchy, so an indicator under an inactive parent counts as hidden
    // and gets a show tween.
    if (vrpIndicatorImage.gameObject.activeInHierarchy == vrpVisible) return null;

    Color vrlColor = vrpIndicatorImage.color;
    vrlColor.a = !vrpVisible ? 0 : 1;
    GoTween vrlAnimation = new GoTween(vrpIndicatorImage, 0.2f, new GoTweenConfig()
                    .colorProp("color", vrlColor)
                    .setEaseType(!vrpVisible ? GoEaseType.QuadInOut : GoEaseType.QuintOut)
    );

    // A show tween activates the object when it begins and a hide tween deactivates it when it
    // ends, so the fade can be seen in both directions.
    vrlAnimation.setOnBeginHandler(x => {
      if (vrpVisible) vrpIndicatorImage.gameObject.SetActive(true);
    });

    vrlAnimation.setOnCompleteHandler(x => {
      if (!vrpVisible) vrpIndicatorImage.gameObject.SetActive(false);
    });

    return vrlAnimation;
  }

  /// <summary>
  /// Start animation of this player fading, set new player data then fade in
  /// </summary>
  /// <param name="vrpPlayerInfo"></param>
  ///
  public virtual void PrepareAnimateExchange(PlayerInfoScript vrpPlayerInfo, bool vrpFromPlayer) {
    // Builds the flow but does not play it. AnimateExchange plays it, and the stadium subclass
    // adds tweens to vrcPlayerAnimFlow in between, so the field must be set here.
    StopPlayerAnim();
    int vrlBaseNameSize = vrcPlayerNameBaseFontSize;
    int vrlBasePosSize = vrcPlayerPositionBaseFontSize;

    Color vrlNameColor = PlayerNameText.color;
    Color vrlPosColor = PlayerPositionText.color;
    // Alpha is forced to 1 for the fade-in target, so a call made in the middle of a fade returns
    // to full opacity and not to a partly transparent colour.
    vrlNameColor.a = 1;
    vrlPosColor.a = 1;
    Color vrlNameColorTransparent = vrlNameColor;
    Color vrlPosColorTransparent = vrlPosColor;
    vrlNameColorTransparent.a = 0;
    vrlPosColorTransparent.a = 0;

    vrcPlayerAnimFlow = new GoTweenFlow();

    GoTween vrlNameFontSizeAnimationOut = new GoTween(PlayerNameText, 0.3f, new GoTweenConfig().intProp("fontSize", vrlBaseNameSize + 5).setEaseType(GoEaseType.QuadInOut));
    GoTween vrlNameColorAnimationOut = new GoTween(PlayerNameText, 0.3f, new GoTweenConfig().colorProp("color", vrlNameColorTransparent).setEaseType(GoEaseType.QuadInOut));
    GoTween vrlPosColorAnimationOut = new GoTween(PlayerPositionText, 0.3f, new GoTweenConfig().colorProp("color", vrlPosColorTransparent).setEaseType(GoEaseType.QuadInOut));
    // The text is swapped when the name fade-out completes, while the text cannot be seen.
    vrlNameColorAnimationOut.setOnCompleteHandler(x => {
      this.InitInternal(vrpPlayerInfo);
    });

    GoTween vrlNameFontSizeAnimationIn = new GoTween(PlayerNameText, 0.3f, new GoTweenConfig().intProp("fontSize", vrlBaseNameSize).setEaseType(GoEaseType.QuintOut));
    GoTween vrlNameColorAnimationIn = new GoTween(PlayerNameText, 0.2f, new GoTweenConfig().colorProp("color", vrlNameColor).setEaseType(GoEaseType.QuintOut));
    GoTween vrlPosColorAnimationIn = new GoTween(PlayerPositionText, 0.2f, new GoTweenConfig().colorProp("color", vrlPosColor).setEaseType(GoEaseType.QuintOut));

    // Timeline with offset o of 0 or 0.3 s: fade-out and font growth (+5) run from o to o+0.3,
    // then the new text is set, and the fade-in starts at o+0.35. Example with o = 0.3: out from
    // 0.3 to 0.6 s, in from 0.65 s, colour done at 0.85 s and font size at 0.95 s.
    float vrlBaseForNextAnimationDuration = !vrpFromPlayer ? 0.3f : 0.0f;
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration, vrlNameFontSizeAnimationOut);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration, vrlNameColorAnimationOut);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration, vrlPosColorAnimationOut);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration + (0.2f + 0.15f), vrlNameFontSizeAnimationIn);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration + (0.2f + 0.15f), vrlNameColorAnimationIn);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration + (0.2f + 0.15f), vrlPosColorAnimationIn);

    vrcPlayerAnimFlow.useUnscaledTime(true);
  }

  private void AnimateExchange() {
    // Clearing the field on completion lets StopPlayerAnim ignore a finished flow.
    vrcPlayerAnimFlow.setOnCompleteHandler(x => {
      vrcPlayerAnimFlow = null;
    });

    // The indicators fade at the same time as the player, using the change info the manager
    // reloaded before it raised the event.
    this.SetIndicatorsVisible(true);
    vrcPlayerAnimFlow.play();
  }

  //** ------------------------------------------ **
  //** Stop animation if this object is destroyed **
  //** ------------------------------------------ **
  public void OnDestroy() {
    OnDispose();
  }

  /// <summary>
  /// Be sure to dispose things on sub changeObj after base.OnDispose
  /// </summary>
  protected virtual void OnDispose() {
    // Both flows are stopped and the handler is removed, so a later swap event does not reach a
    // destroyed item.
    StopPlayerAnim();
    StopIndicatorAnim();
    if (vrcManager != null) {
      vrcManager.Ev_PlayerChange -= OnPlayerChange;
    }
  }

  private void StopPlayerAnim() {
    if(vrcPlayerAnimFlow != null) {
      // The field is set to null so the next run or dispose finds no flow.
      vrcPlayerAnimFlow.pause();
      vrcPlayerAnimFlow.destroy();
      vrcPlayerAnimFlow = null;
    }
  }

  private void StopIndicatorAnim() {
    if (vrcIndicatorFlow != null) {
      vrcIndicatorFlow.pause();
      vrcIndicatorFlow.destroy();
      vrcIndicatorFlow = null;
    }
  }
}
