/*
 * Extends the player slot with a kit in team colours: on Init it colours the arms, shirt and pants
 * from the team's colours for the player's nominal position. For a swap it adds fades of the kit
 * and background to the base flow. When the shirt fade-out ends, a second flow fades the kit back
 * in with the incoming player's colours and restores the background. That second flow has its own
 * field and is stopped on dispose, after the base cleanup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// This script is used on stadium players
// Count on that vrcManager is not null so init it before use this object
public class ChangeStadiumPlayerObj : ChangePlayerObj {

  #region Exposed to editor
  public Image PlayerArms;
  public Image PlayerPants;
  public Image PlayerShirt;
  public Image PlayerBackground;
  #endregion

  //Change animation
  private GoTweenFlow vrcChangeConstumeAnim;

  //** ----------------------------------------------------- **
  //** Exposed behaviour methods called from AnotherBehaviour **
  //** ----------------------------------------------------- **

  public override PlayerInfoScript Init(PlayerChangeDataInfo vrpPlayerChangeInfo, PlayerChangesScript vrpManager) {
    // base.Init sets vrcManager, which SetPlayerCostume reads, so the base call must come first.
    PlayerInfoScript vrlPlayer = base.Init(vrpPlayerChangeInfo, vrpManager);
    SetPlayerCostume(vrlPlayer);
    return vrlPlayer;
  }

  private void SetPlayerCostume(PlayerInfoScript vrpPlayerInfo) {
    // The colours depend on the player's Pr_NominalPosition, not on the slot Position, so the kit
    // follows the player.
    TeamInfoScript vrlTeamInfo = vrcManager.Pr_Team.Pr_TeamInfo.Pr_Team;
    SetShirtColor(vrlTeamInfo.GetPlayerShirtColor(vrpPlayerInfo.Pr_NominalPosition));
    SetArmsColor(vrlTeamInfo.GetPlayerArmsColor(vrpPlayerInfo.Pr_NominalPosition));
    SetPantsColor(vrlTeamInfo.GetPlayerPantsColor(vrpPlayerInfo.Pr_NominalPosition));
  }

  public void SetPantsColor(Color vrpColor) {
    PlayerPants.color = vrpColor;
  }

  public void SetArmsColor(Color vrpColor) {
    PlayerArms.color = vrpColor;
  }

  public void SetShirtColor(Color vrpColor) {
    PlayerShirt.color = vrpColor;
  }

    //** ------------------------------- **
    //** Internal implementation methods **
    //** ------------------------------- **

    /// <summary>
    /// Start animation of this player fading, set new player data then try to change costume then fade in
    /// On change costume animation then fade
    /// </summary>
    /// <param name="vrpPlayerInfo"></param>
    public override void PrepareAnimateExchange(PlayerInfoScript vrpPlayerInfo, bool vrpFromPlayer) {
    // The base call creates vrcPlayerAnimFlow, and this method then adds to it; AnimateExchange
    // later plays all of it together.
    base.PrepareAnimateExchange(vrpPlayerInfo, vrpFromPlayer);

    Color vrlPantsColor = PlayerPants.color;
    Color vrlArmsColor = PlayerArms.color;
    Color vrlShirtColor = PlayerShirt.color;
    Color vrlBackgroundColor = PlayerBackground.color;
    vrlPantsColor.a = 1;
    vrlArmsColor.a = 1;
    vrlShirtColor.a = 1;
    vrlBackgroundColor.a = 1;
    Color vrlPantsColorTransparent = vrlPantsColor;
    Color vrlArmsColorTransparent = vrlArmsColor;
    Color vrlShirtColorTransparent = vrlShirtColor;
    Color vrlBackgroundColorTransparent = vrlBackgroundColor;
    vrlPantsColorTransparent.a = 0;
    vrlArmsColorTransparent.a = 0;
    vrlShirtColorTransparent.a = 0;
    vrlBackgroundColorTransparent.a = 0;

    // The background fades out over 0.2 s and the kit parts over 0.3 s, all from the same offset
    // as the base text fade.
    GoTween vrlBackgroundColorAnimationOut = new GoTween(PlayerBackground, 0.2f, new GoTweenConfig().colorProp("color", vrlBackgroundColorTransparent).setEaseType(GoEaseType.QuadInOut));
    GoTween vrlWinnerPantsColorAnimationOut = new GoTween(PlayerPants, 0.3f, new GoTweenConfig().colorProp("color", vrlPantsColorTransparent).setEaseType(GoEaseType.QuadInOut));
    GoTween vrlWinnerArmsColorAnimationOut = new GoTween(PlayerArms, 0.3f, new GoTweenConfig().colorProp("color", vrlArmsColorTransparent).setEaseType(GoEaseType.QuadInOut));
    GoTween vrlWinnerShirtColorAnimationOut = new GoTween(PlayerShirt, 0.3f, new GoTweenConfig().colorProp("color", vrlShirtColorTransparent).setEaseType(GoEaseType.QuadInOut));
    // The costume flow starts from this tween's completion rather than at a set point in the main
    // flow. If the main flow is stopped before this point, the costume flow never starts.
    vrlWinnerShirtColorAnimationOut.setOnCompleteHandler(x => {
      //After fading out, we call the costume change
      PrepareAndPlayChangeCostumeAnim(vrpPlayerInfo, vrpFromPlayer);
    });

    // Same offset rule as the base: 0.3 s when vrpFromPlayer is false, otherwise 0.
    float vrlBaseForNextAnimationDuration = !vrpFromPlayer ? 0.3f : 0f;
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration, vrlBackgroundColorAnimationOut);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration, vrlWinnerPantsColorAnimationOut);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration, vrlWinnerArmsColorAnimationOut);
    vrcPlayerAnimFlow.insert(vrlBaseForNextAnimationDuration, vrlWinnerShirtColorAnimationOut);

    //Change costume also fade in the player

    vrcPlayerAnimFlow.useUnscaledTime(true);
  }

  private void PrepareAndPlayChangeCostumeAnim(PlayerInfoScript vrpPlayerInfo, bool vrpFromPlayer) {
    // A costume flow still running from an earlier swap is stopped first.
    StopChangeCostumeAnim();

    TeamInfoScript vrlTeamInfo = vrcManager.Pr_Team.Pr_TeamInfo.Pr_Team;
    Color vrlPantsColor = vrlTeamInfo.GetPlayerPantsColor(vrpPlayerInfo.Pr_NominalPosition);
    Color vrlArmsColor = vrlTeamInfo.GetPlayerArmsColor(vrpPlayerInfo.Pr_NominalPosition);
    Color vrlShirtColor = vrlTeamInfo.GetPlayerShirtColor(vrpPlayerInfo.Pr_NominalPosition);
    // The background returns to the colour it has at this moment. The fade-in sets its target
    // alpha explicitly to full opacity.
    Color vrlBackgroundColor = PlayerBackground.color;
    vrlBackgroundColor.a = 1;

    GoTween vrlWinnerPantsColorAnimationIn = new GoTween(PlayerPants, 0.2f, new GoTweenConfig().colorProp("color", vrlPantsColor).setEaseType(GoEaseType.QuintOut));
    GoTween vrlWinnerArmsColorAnimationIn = new GoTween(PlayerArms, 0.2f, new GoTweenConfig().colorProp("color", vrlArmsColor).setEaseType(GoEaseType.QuintOut));
    GoTween vrlWinnerShirtColorAnimationIn = new GoTween(PlayerShirt, 0.2f, new GoTweenConfig().colorProp("color", vrlShirtColor).setEaseType(GoEaseType.QuintOut));
    GoTween vrlBackgroundColorAnimationIn = new GoTween(PlayerBackground, 0.3f, new GoTweenConfig().colorProp("color", vrlBackgroundColor).setEaseType(GoEaseType.QuintOut));
    
    vrcChangeConstumeAnim = new GoTweenFlow();
    // The offset applies again inside this flow, which itself starts only after the fade-out.
    // Example with vrpFromPlayer false: the shirt fades out from 0.3 to 0.6 s, this flow begins at
    // 0.6 s, the kit fades in from 0.9 to 1.1 s and the background from 0.9 to 1.2 s.
    float vrlBaseForNextAnimationDuration = !vrpFromPlayer ? 0.3f : 0f;
    vrcChangeConstumeAnim.insert(vrlBaseForNextAnimationDuration, vrlWinnerPantsColorAnimationIn);
    vrcChangeConstumeAnim.insert(vrlBaseForNextAnimationDuration, vrlWinnerArmsColorAnimationIn);
    vrcChangeConstumeAnim.insert(vrlBaseForNextAnimationDuration, vrlWinnerShirtColorAnimationIn);
    vrcChangeConstumeAnim.insert(vrlBaseForNextAnimationDuration, vrlBackgroundColorAnimationIn);
    vrcChangeConstumeAnim.useUnscaledTime(true);
    vrcChangeConstumeAnim.setOnCompleteHandler(x => {
      vrcChangeConstumeAnim = null;
    });

    vrcChangeConstumeAnim.play();
  }

  protected override void OnDispose() {
    // The base cleanup runs first, as the base summary asks, and then the costume flow is stopped.
    base.OnDispose();
    StopChangeCostumeAnim();
  }

  private void StopChangeCostumeAnim() {
    if (vrcChangeConstumeAnim != null) {
      vrcChangeConstumeAnim.pause();
      vrcChangeConstumeAnim.destroy();
      vrcChangeConstumeAnim = null;
    }
  }
}
