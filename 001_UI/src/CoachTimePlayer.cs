/*
 * Represents one player card on the coach-time screen. CoachTimeManager calls Init with a player
 * id, which fills the name, the localized position, the kit colors from the team and a starting
 * motivation derived from the player's current boost length. MotivationPercent is backed by the
 * slider and read back clamped to 0–100; AnimateMotivation tweens it toward a clamped target and
 * pulses the name when the card reaches 100. AnimateEmoticon floats a good, neutral or bad icon
 * chosen by the sign of a motivation change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CoachTimePlayer : MonoBehaviour {
    public long PlayerId;
    public Text PlayerNameText;
    public Text PlayerPositionText;
    public Slider MotivationSlider;
    public Image Emoticon;
    public Sprite GoodIcon;
    public Sprite NeutralIcon;
    public Sprite BadIcon;
    public Image PlayerArms;
    public Image PlayerPants;
    public Image PlayerShirt;
    public Image PlayerBackground;
    public En_PositionInMatch Position;
    /// <summary>
    /// Set by Init; SetPlayerCostume and SetStartMotivation read the team and the rules through it,
    /// so Init must run before them.
    /// </summary>
    private CoachTimeManager vrcManager;
    public float EmoticonMaxCornerXPos = 80f;
    public float EmoticonMaxCornerYPos = 100f;

    public float MotivationPercent {
        get {
            // The getter clamps, e.g. a slider value of 120 reads as 100 and -5 reads as 0; the
            // setter writes the value unclamped.
            float value = MotivationSlider.value;
            if (value < 0) {
                return 0;
            } else if (value > 100) {
                return 100;
            }
            return value;
        }
        set {
            MotivationSlider.value = value;
        }
    }

    public void Init(Int64 vrpPlayerId, CoachTimeManager vrpManager) {
        vrcManager = vrpManager;
        PlayerInfoScript vrpPlayerInfo = vrpManager.Pr_TeamInfoSave.Pr_Team.GetPlayerWithId(vrpPlayerId);
        InitInternal(vrpPlayerInfo);
    }

    void InitInternal(PlayerInfoScript vrpPlayerInfo) {
        // Reset to 0 before SetStartMotivation, so the starting animation adds onto zero rather
        // than onto a previous visit's value.
        MotivationPercent = 0;
        PlayerId = vrpPlayerInfo.Pr_Id;
        PlayerNameText.text = vrpPlayerInfo.Pr_Name.ToUpper();
        TextManager vrlKeyManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        PlayerPositionText.text = vrlKeyManager.Get(vrpPlayerInfo.GetPlayerPositionTag());
        SetPlayerCostume(vrpPlayerInfo);
        SetStartMotivation(vrpPlayerInfo);
    }

    void SetPlayerCostume(PlayerInfoScript vrpPlayerInfo) {
        TeamInfoScript vrlCurrentTeamInfoScript = vrcManager.Pr_Team.Pr_TeamInfo.Pr_Team;
        SetShirtColor(vrlCurrentTeamInfoScript.GetPlayerShirtColor(vrpPlayerInfo.Pr_NominalPosition));
        SetArmsColor(vrlCurrentTeamInfoScript.GetPlayerArmsColor(vrpPlayerInfo.Pr_NominalPosition));
        SetPantsColor(vrlCurrentTeamInfoScript.GetPlayerPantsColor(vrpPlayerInfo.Pr_NominalPosition));
    }

    void SetStartMotivation(PlayerInfoScript vrpPlayerInfo) {
        PlayerScript[] vrlCurrentPlayers = vrcManager.Pr_GameRules.Pr_TeamDown.Pr_CurrentlyPlayingPlayers;
        // Looks only among TeamDown's playing players; when none matches the id, the card stays at
        // 0.
        PlayerScript vrlPlayingPlayer = vrlCurrentPlayers.FirstOrDefault(x => x.Pr_PlayerInfo.Pr_Info.Pr_Id == vrpPlayerInfo.Pr_Id);
        if (vrlPlayingPlayer != null) {
            int vrlBoostLength = vrlPlayingPlayer.Pr_Strength.GetCurrentBoosthLength();
            // The coach-time controller turns the boost length into a percent, which is animated
            // in with no delay.
            float vrlMotivationPercent = vrcManager.Pr_TrainerTimeController.GetPercentFromBoostLength(vrlBoostLength);
            AnimateMotivation(vrlMotivationPercent, 0);
        }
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

    IEnumerator AnimateEmoticonDelay(float vrpAbsoluteMotivationPercent, float vrpDelay) {
        yield return new WaitForSeconds(vrpDelay);
        AnimateEmoticon(vrpAbsoluteMotivationPercent);
    }

    public void AnimateEmoticon(float vrpAbsoluteMotivationPercent, float vrpDelay = 0) { //Absolute because of only 3 positions. 0 is middle, upper is above it, less is below it.
        // A nonzero delay reruns this method from a coroutine after the wait, with the default
        // delay of 0, so the second call animates at once.
        if (vrpDelay != 0) {
            StartCoroutine(AnimateEmoticonDelay(vrpAbsoluteMotivationPercent, vrpDelay));
            return;
        }
        Vector3 vrlNewPosition = Vector3.zero;
        vrlNewPosition.y = EmoticonMaxCornerYPos;
        vrlNewPosition.x = UnityEngine.Random.Range(-EmoticonMaxCornerXPos, EmoticonMaxCornerXPos);
        // Resetting first means an emoticon still in flight restarts from the origin at half scale
        // and full alpha.
        SetDefault(Emoticon);
        GoTween Appear = new GoTween(Emoticon.transform, 0.8f, new GoTweenConfig().localPosition(vrlNewPosition).setEaseType(GoEaseType.ExpoIn));
        Color vrlNewColor = Emoticon.color;
        vrlNewColor.a = 0;
        GoTween FadeOut = new GoTween(Emoticon, 0.1f, new GoTweenConfig().colorProp("color", vrlNewColor).setEaseType(GoEaseType.SineOut));
        // FadeIn grows the icon from 0.5 to full scale while Appear moves it up, with the default
        // corner values, to a random x within ±80 and y 100; FadeOut then drops alpha over the
        // last 0.1 of the 0.8 seconds.
        GoTween FadeIn = new GoTween(Emoticon.transform, 0.8f, new GoTweenConfig().scale(new Vector3(1f,1f,1f)).setEaseType(GoEaseType.SineIn));

        GoTweenFlow mainFlow = new GoTweenFlow();
        mainFlow.insert(0, Appear);
        mainFlow.insert(0, FadeIn);
        mainFlow.insert(0.7f, FadeOut);
        mainFlow.setOnBeginHandler(x => {
            Emoticon.sprite = GetIconByPercent(vrpAbsoluteMotivationPercent);
            Emoticon.gameObject.SetActive(true);
        });

        // On completion the icon is hidden and reset, so the next call starts from the same state.
        mainFlow.setOnCompleteHandler(x => {
            Emoticon.gameObject.SetActive(false);
            SetDefault(Emoticon);
        });        
        mainFlow.play();
    }

    Sprite GetIconByPercent(float vrpPercent) {
        // Only the sign matters: +10 and +1 both show GoodIcon, and 0 shows NeutralIcon.
        if (vrpPercent > 0) {
            return GoodIcon;
        } else if (vrpPercent < 0) {
            return BadIcon;
        } else {
            return NeutralIcon;
        }
    }

    void SetDefault(Image vrpEmoticon) {
        Color vrlColor = vrpEmoticon.color;
        vrlColor.a = 1;
        vrpEmoticon.color = vrlColor;
        vrpEmoticon.transform.localPosition = Vector3.zero;
        vrpEmoticon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    }

    public void AnimateMotivation(float vrpAbsoluteMotivationPercent, float vrpAnimationDelay) {
        // Example: at 80, a +30 change gives 110, which is clamped to 100.
        float vrlNewPercent = MotivationPercent + vrpAbsoluteMotivationPercent;
        if (vrlNewPercent > 100) {
            vrlNewPercent = 100;
        }
        if (vrlNewPercent < 0) {
            vrlNewPercent = 0;
        }
        GoTween mTween = new GoTween(this, 1f, new GoTweenConfig().floatProp("MotivationPercent", vrlNewPercent, false).setEaseType(GoEaseType.SineIn));
        GoTween ScaleUp = new GoTween(PlayerNameText.transform, 0.3f, new GoTweenConfig().scale(1.3f, false).setEaseType(GoEaseType.SineInOut));
        GoTween ScaleDown = new GoTween(PlayerNameText.transform, 0.3f, new GoTweenConfig().scale(1f, false).setEaseType(GoEaseType.SineInOut));
        GoTweenFlow mainFlow = new GoTweenFlow();
        mainFlow.insert(vrpAnimationDelay, mTween);
        // MotivationPercent still holds the old value here because the tween has not run yet, so
        // the name pulses only when the card goes from below 100 to 100. It grows to 1.3 at delay
        // plus 1 second, after the motivation tween, and returns to 1 at delay plus 1.3.
        if (vrlNewPercent == 100 && MotivationPercent != 100) {
            mainFlow.insert(vrpAnimationDelay + 1, ScaleUp);
            mainFlow.insert(vrpAnimationDelay + 1.3f, ScaleDown);
        }
        mainFlow.play();
    }
}
