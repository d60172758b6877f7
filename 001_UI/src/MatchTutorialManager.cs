/*
 * Shows gameplay tutorial popups during a match in response to game events and pauses the game
 * while a popup is open. Each event handler first decides whether the situation applies, such as
 * touch type, force overflow, serve positions, a strike into the net or the setter choice. A Show
 * method then asks CheckIfCanShow whether the player has dismissed that tutorial for good, fills
 * in the text and calls ShowPopup. Closing goes through HidePopup, which restores the time scale
 * for most tutorials and writes a PlayerPrefs flag when the "don't show again" toggle is ticked.
 * Per-set flags limit the touched-ball and serve-position tutorials to at most once per set, and
 * the swipe tutorial is held back depending on the touched-ball tutorial's state.
 */
using Firebase.RemoteConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchTutorialManager : EventsBase, I_BaseUI
{
    /// <summary>
    /// PlayerPrefs keys, one per tutorial, each set to 1 once the player ticks "don't show again";
    /// GetKeyForType maps each tutorial to its key.
    /// </summary>
    private const string KEY_FORCE_LOADING = "KeyTutForceLoading";
    private const string KEY_BALL_TOUCHED_NET = "KeyTutBallTouchedNet";
    private const string KEY_SERVE_POSITION = "keyTutServePosition";
    private const string KEY_PLAYER_TOUCHED_BALL = "keyTutPlayerTouchedBall";
    private const string KEY_MOTIVATION_TEXT = "keyTutMotivationText";
    private const string KEY_PLAYER_MADE_CHANGE = "keyTutPlayerMadeChange";
    private const string KEY_SWIPE_STRIKE = "keyTutSwipeStrike";
    private const string KEY_SWIPE_STRIKE_INTENTION = "keyTutSwipeStrikeIntention";
    private const string KEY_PLAYER_TRICK_POSSIBLE = "keyTutPLAYER_TRICK_POSSIBLE";
    private const string KEY_PLAYER_TRICK_ERROR = "keyTutPLAYER_TRICK_ERROR";
    private const string KEY_PLAYER_TRICK_TOO_LATE = "keyTutPLAYER_TRICK_TOO_LATE";

    public Canvas Canvas;
    public Text DoNoShowAgainText;
    public Text DoNoShowAgainTextWithImage;
    public Text PopupText;
    public Text PopupTextWithImage;
    public Toggle DoNoShowAgainToogle;
    public Toggle DoNoShowAgainToogleWithImage;
    public Image Image;
    public GameObject Popup;
    public GameObject PopupImage;
    public List<TutorialImage> TutorialImages;

    /// <summary>
    /// Allows the touched-ball tutorial. It is cleared when that tutorial, the motivation tutorial
    /// or the player-change tutorial is shown, and set again at each scored set.
    /// </summary>
    private bool vrcShowPlayerTouchedBall = true;
    /// <summary>
    /// Allows the serve-position tutorial; cleared when it is shown and set again at each scored
    /// set.
    /// </summary>
    private bool vrcShowServePosition = true;
    /// <summary>
    /// Tutorial whose popup is open or was last attempted. Some Show methods assign it before
    /// CheckIfCanShow, so it can change even when nothing is shown, and CheckIfCanShowSwipeTutorial
    /// reads it.
    /// </summary>
    private En_MatchTutorial vrcCurrentTutorial;
    /// <summary>
    /// True while ShowPopup resets the toggles, so OnToogleValueChanged plays no click for that
    /// reset.
    /// </summary>
    private bool vrcBlockSoundToogle;
    private TextManager vrcTextManager;
    /// <summary>
    /// Set 1.5 s after the touched-ball tutorial closes or by CheckIfCanShowSwipeTutorial; cleared
    /// at each scored set.
    /// </summary>
    private bool vrcShowSwipeTutorial = false;
    /// <summary>
    /// Records which panel was shown, so HidePopup reads the toggle on that panel.
    /// </summary>
    private bool vrcImageTutorial;

    private GameRules Pr_GameRules { get; set; }
    private BallScript Pr_Ball { get; set; }
    /// <summary>
    /// Target of the last human touch that did not open the force-loading tutorial;
    /// OnSetterSelected tests its z value.
    /// </summary>
    private Vector3 Pr_BallTarget { get; set; }

    private void Start()
    {
        Pr_GameRules = FindObjectOfType<GameRules>();
        Pr_Ball = FindObjectOfType<BallScript>();

        Pr_EventsManager.Ev_PlayerTouchedBall += OnPlayerTouchedBall;
        Pr_EventsManager.Ev_GameServingOnPositions += OnGameServingOnPositions;
        Pr_EventsManager.Ev_BallTouchedNet += OnBallTouchedNet;
        Pr_EventsManager.Ev_TeamScoredSet += OnTeamScoredSet;
        Pr_EventsManager.Ev_TeamMotivationDialogWillShow += OnEventTeamMotivationDialogWillShow;
        Pr_EventsManager.Ev_PlayerMadeChange += OnEventGamePlayerMadeChange;
        Pr_EventsManager.Ev_SwipeIntention += OnSwipeIntention;
        Pr_EventsManager.Ev_SetterSelected += OnSetterSelected;
        Pr_EventsManager.Ev_PlayerTrickMadeFromSecondLineError += OnEventPlayerTrickMadeFromSecondLine;
        Pr_EventsManager.Ev_PlayerTrickMadeTooLate += OnEventPlayerTrickMadeTooLate;

        // The text manager comes from the scene parameters. Without them no texts are set here,
        // and every Show method skips its text in the same way.
        if (SceneLoader.HasParams())
        {
            vrcTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
            InitText();
        }

        Canvas.ForceUpdateCanvases();
    }

    private void InitText()
    {
        DoNoShowAgainText.text = vrcTextManager.Get("DONT_SHOW_AGAIN").ToUpper();
        DoNoShowAgainTextWithImage.text = vrcTextManager.Get("DONT_SHOW_AGAIN").ToUpper();
    }

    public void OnConfirmBtnClick()
    {
        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick();
        }
        HidePopup();
    }

    private void ShowPopup(En_MatchTutorial vrpCurrTut, bool vrpWithImage = false)
    {
        InvokeEvent(En_EventsNames.GameTutorialShown);
        // A timeScale of 0 freezes scaled time while the popup is open; HidePopup restores it for
        // most tutorials.
        Time.timeScale = 0;
        // Resetting isOn can raise the toggle's value-changed callback; this flag makes
        // OnToogleValueChanged skip its click sound for that reset.
        vrcBlockSoundToogle = true;

        if (vrpWithImage)
        {
            Popup.SetActive(false);
            PopupImage.SetActive(true);
            DoNoShowAgainToogleWithImage.isOn = false;
        }
        else
        {
            PopupImage.SetActive(false);
            Popup.SetActive(true);
            DoNoShowAgainToogle.isOn = false;
        }

        vrcBlockSoundToogle = false;
        vrcCurrentTutorial = vrpCurrTut;
        vrcImageTutorial = vrpWithImage;
        Canvas.gameObject.SetActive(true);
    }

    private void HidePopup()
    {
        InvokeEvent(En_EventsNames.GameTutorialClose);

        // PLAYER_CHANGE leaves timeScale at 0 on close. Every other tutorial resumes at 1 unless
        // the game is paused, and may arm the swipe tutorial.
        switch (vrcCurrentTutorial)
        {
            case En_MatchTutorial.PLAYER_CHANGE:
                break;
            default:
                {
                    if (Pr_GameRules.Pr_GameIsPaused == false)
                    {
                        Time.timeScale = 1;
                    }

                    SetShowSwipeTutorialIfPossible(vrcCurrentTutorial);
                    break;
                }
        }

        // Reads the toggle on the panel that ShowPopup opened.
        bool vrlToogleValue = vrcImageTutorial == false ? DoNoShowAgainToogle.isOn : DoNoShowAgainToogleWithImage.isOn;
        if (vrlToogleValue)
        {
            SetDoNoShowAgain(vrcCurrentTutorial);
        }

        Canvas.gameObject.SetActive(false);
    }

    private void SetShowSwipeTutorialIfPossible(En_MatchTutorial vrpCurrentTutorial)
    {
        // Only closing the touched-ball tutorial starts the 1.5 s delay. WaitForSeconds counts
        // scaled time, so the delay advances only while timeScale is above 0.
        if (vrpCurrentTutorial != En_MatchTutorial.PLAYER_TOUCHED_BALL)
        {
            return;
        }

        if (vrcShowSwipeTutorial == false)
        {
            StartCoroutine(SetShowSwipeTutorialCoroutine());
        }
    }

    private IEnumerator SetShowSwipeTutorialCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        vrcShowSwipeTutorial = true;
    }

    private void SetDoNoShowAgain(En_MatchTutorial vrpCurrTutorial)
    {
        PlayerPrefs.SetInt(GetKeyForType(vrpCurrTutorial), 1);
    }

    private string GetKeyForType(En_MatchTutorial vrpTut)
    {
        string vrlKeyRet = string.Empty;
        switch (vrpTut)
        {
            case En_MatchTutorial.FORCE_LOADING:
                vrlKeyRet = KEY_FORCE_LOADING;
                break;
            case En_MatchTutorial.BALL_TOUCHED_NET:
                vrlKeyRet = KEY_BALL_TOUCHED_NET;
                break;
            case En_MatchTutorial.PLAYER_TOUCHED_BALL:
                vrlKeyRet = KEY_PLAYER_TOUCHED_BALL;
                break;
            case En_MatchTutorial.TEAMS_ON_SERVE_POSITION:
                vrlKeyRet = KEY_SERVE_POSITION;
                break;
            case En_MatchTutorial.MOTIVATION_TALK:
                vrlKeyRet = KEY_MOTIVATION_TEXT;
                break;
            case En_MatchTutorial.PLAYER_CHANGE:
                vrlKeyRet = KEY_PLAYER_MADE_CHANGE;
                break;
            case En_MatchTutorial.SWIPE_STRIKE:
                vrlKeyRet = KEY_SWIPE_STRIKE;
                break;
            case En_MatchTutorial.SWIPE_STRIKE_INTENTION:
                vrlKeyRet = KEY_SWIPE_STRIKE_INTENTION;
                break;
            case En_MatchTutorial.PLAYER_TRICK_POSSIBLE:
                vrlKeyRet = KEY_PLAYER_TRICK_POSSIBLE;
                break;
            case En_MatchTutorial.PLAYER_TRICK_ERROR:
                vrlKeyRet = KEY_PLAYER_TRICK_ERROR;
                break;
            case En_MatchTutorial.PLAYER_TRICK_TOO_LATE:
                vrlKeyRet = KEY_PLAYER_TRICK_TOO_LATE;
                break;
        }
        return vrlKeyRet;
    }

    private bool CheckIfCanShow(En_MatchTutorial vrpTut)
    {
        // SWIPE_STRIKE has its own rule; every other tutorial keeps showing until its key holds 1.
        if (vrpTut == En_MatchTutorial.SWIPE_STRIKE)
        {
            return CheckIfCanShowSwipeTutorial();
        }

        return PlayerPrefs.GetInt(GetKeyForType(vrpTut), 0) == 0;
    }

    private bool CheckIfCanShowSwipeTutorial()
    {
        // Despite its name, this is true when the touched-ball tutorial has been dismissed for
        // good (key 1).
        bool vrlCanShowTouchedBallTutorial = PlayerPrefs.GetInt(GetKeyForType(En_MatchTutorial.PLAYER_TOUCHED_BALL), 0) == 1;
        bool vrlCanShowSwipe = PlayerPrefs.GetInt(GetKeyForType(En_MatchTutorial.SWIPE_STRIKE), 0) == 0;
        bool vrlResult = true;

        // The first call right after the touched-ball tutorial, with the swipe flag still false,
        // returns false but sets the flag, so a later call can pass.
        if (vrcCurrentTutorial == En_MatchTutorial.PLAYER_TOUCHED_BALL && vrcShowSwipeTutorial == false)
        {
            vrlResult = false;
            vrcShowSwipeTutorial = true;
        }
        // Precedence reads this as (A && B) || C ? false : vrlResult. It is false while the
        // touched-ball tutorial is not dismissed and not yet shown this set, or when swipe is
        // dismissed; otherwise it is vrlResult. Example: touched-ball key 1, swipe key 0, current
        // tutorial PLAYER_TOUCHED_BALL, flag false gives false on the first call and true on the
        // second.
        return vrlCanShowTouchedBallTutorial == false && vrcShowPlayerTouchedBall == true
                || vrlCanShowSwipe == false
            ? false
            : vrlResult;
    }

    private void OnEventPlayerTrickMadeFromSecondLine(PlayerScript vrpPlayer, object vrpSender)
    {
        // Only a human player's second-line trick shows the error tutorial; the too-late handler
        // below has no such check.
        if (vrpPlayer.Pr_TeamScript.IsBotAI)
            return;

        ShowTrickyStrikeError();
    }

    private void OnEventPlayerTrickMadeTooLate(object vrpSender)
    {
        ShowTrickyStrikeTooLate();
    }

    private void OnEventGamePlayerMadeChange()
    {
        ShowPlayerChangeTutorial();
    }

    private void OnTeamScoredSet(GameRulesPoints vrpPoints)
    {
        // A new set re-enables the per-set tutorials and re-arms the swipe delay.
        vrcShowPlayerTouchedBall = true;
        vrcShowServePosition = true;
        vrcShowSwipeTutorial = false;
    }

    private void OnEventTeamMotivationDialogWillShow()
    {
        ShowMotivationTalkTutorial();
    }

    private void OnSwipeIntention()
    {
        ShowSwipeIntentionTutorial();
    }

    private void OnPlayerTouchedBall(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender)
    {
        if (vrpSender.Pr_TeamScript.IsBotAI)
            return;

        // The force-loading tutorial takes priority. When it opens, the handler returns before
        // storing the ball target or checking the touched-ball tutorial; if it is dismissed,
        // handling continues.
        if (CheckForceLoadingAction(vrpInfo, vrpSender))
        {
            if (ShowForceLoadingTutorial())
            {
                return;
            }
        }
        Pr_BallTarget = vrpInfo.Pr_TargetPostion;

        if (CheckPlayerTouchedBallAction(vrpInfo, vrpSender))
        {
            ShowPlayerTouchedBallTutorial();
        }
    }

    private void OnBallTouchedNet()
    {
        if (CheckBallTouchedNetAction())
        {
            ShowBallTouchedNetTutorial();
        }
    }

    private void OnGameServingOnPositions(TeamScript vrpTeam, TeamServePositions vrpSender)
    {
        if (CheckServePositionAction())
        {
            ShowServePositionTutorial();
        }
    }

    private bool CheckPlayerTouchedBallAction(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender)
    {
        // Only passes and strikes count, and only while vrcShowPlayerTouchedBall is still true for
        // this set.
        if (vrpInfo.Pr_TouchType == En_PlayerTouchType.Pass || vrpInfo.Pr_TouchType == En_PlayerTouchType.Strike)
        {
            if (vrcShowPlayerTouchedBall == true)
            {
                return true;
            }
        }

        return false;
    }

    private bool ShowPlayerTouchedBallTutorial()
    {
        if (CheckIfCanShow(En_MatchTutorial.PLAYER_TOUCHED_BALL))
        {
            vrcCurrentTutorial = En_MatchTutorial.PLAYER_TOUCHED_BALL;
            vrcShowPlayerTouchedBall = false;

            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_PLAYER_TOUCHED_BALL");
            }
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool ShowMotivationTalkTutorial()
    {
        if (CheckIfCanShow(En_MatchTutorial.MOTIVATION_TALK))
        {
            vrcCurrentTutorial = En_MatchTutorial.MOTIVATION_TALK;
            vrcShowPlayerTouchedBall = false; // Avoid showing tutorial when ball was touched
            
            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_MOTIVATION_TALK");
            }
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool ShowPlayerChangeTutorial()
    {
        if (CheckIfCanShow(En_MatchTutorial.PLAYER_CHANGE))
        {
            vrcCurrentTutorial = En_MatchTutorial.PLAYER_CHANGE;
            vrcShowPlayerTouchedBall = false;

            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_PLAYER_CHANGE");
            }
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool ShowSwipeTutorial()
    {
        if (CheckIfCanShow(En_MatchTutorial.SWIPE_STRIKE))
        {
            vrcCurrentTutorial = En_MatchTutorial.SWIPE_STRIKE;
            if (SceneLoader.HasParams())
            {
                PopupTextWithImage.text = vrcTextManager.Get("TUTORIAL_MATCH_SWIPE_STRIKE");
                Image.sprite = TutorialImages.Find(vrpTutorialImage => vrpTutorialImage.tutorialCase == En_MatchTutorial.SWIPE_STRIKE).image;
            }
            ShowPopup(vrcCurrentTutorial, true);
            return true;
        }
        return false;
    }

    private bool ShowSwipeIntentionTutorial()
    {
        if (CheckIfCanShow(En_MatchTutorial.SWIPE_STRIKE_INTENTION))
        {
            vrcCurrentTutorial = En_MatchTutorial.SWIPE_STRIKE_INTENTION;
            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_SWIPE_STRIKE_INTENTION");
            }
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool CheckServePositionAction()
    {
        // Both teams must be on their serving positions, and the tutorial must not yet have been
        // shown this set.
        if (Pr_GameRules.Pr_TeamUp.Pr_ServePositions.Pr_IsTeamOnServingPositions == false
            || Pr_GameRules.Pr_TeamDown.Pr_ServePositions.Pr_IsTeamOnServingPositions == false
            || vrcShowServePosition == false)
        {
            return false;
        }

        return true;
    }

    private bool ShowServePositionTutorial()
    {
        // Assigned before the check, so vrcCurrentTutorial changes even when the popup is not
        // shown.
        vrcCurrentTutorial = En_MatchTutorial.TEAMS_ON_SERVE_POSITION;
        if (CheckIfCanShow(vrcCurrentTutorial))
        {
            vrcShowServePosition = false;

            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_SERVE_POSITION");
            }
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool CheckBallTouchedNetAction()
    {
        // Only a strike by a human player counts; a pass into the net shows nothing.
        if (Pr_Ball.Pr_LastPlayerTouchedBall.Pr_TeamScript.IsBotAI)
        {
            return false;
        }

        if (Pr_Ball.Pr_LastPlayerTouchInfo.Pr_TouchType == En_PlayerTouchType.Strike)
        {
            return true;
        }

        return false;
    }

    private bool ShowBallTouchedNetTutorial()
    {
        vrcCurrentTutorial = En_MatchTutorial.BALL_TOUCHED_NET;
        if (CheckIfCanShow(vrcCurrentTutorial))
        {
            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_STRIKE_BALL_TOUCHED_NET");
            }
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool ShowTrickyStrikePossibleTutorial()
    {
        if (CheckIfCanShow(En_MatchTutorial.PLAYER_TRICK_POSSIBLE))
        {
            if (SceneLoader.HasParams())
            {
                PopupTextWithImage.text = vrcTextManager.Get("TUTORIAL_MATCH_PLAYER_TRICK_POSSIBLE");
                Image.sprite = TutorialImages.Find(vrpTutorialImage => vrpTutorialImage.tutorialCase == En_MatchTutorial.PLAYER_TRICK_POSSIBLE).image;
            }
            // Here vrcCurrentTutorial is set only when the popup actually opens, unlike in the
            // serve, net and force-loading variants.
            vrcCurrentTutorial = En_MatchTutorial.PLAYER_TRICK_POSSIBLE;
            ShowPopup(vrcCurrentTutorial, true);
            return true;
        }
        return false;
    }

    private bool ShowTrickyStrikeError()
    {
        if (CheckIfCanShow(En_MatchTutorial.PLAYER_TRICK_ERROR))
        {
            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_PLAYER_TRICK_ERROR");
            }
            vrcCurrentTutorial = En_MatchTutorial.PLAYER_TRICK_ERROR;
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool ShowTrickyStrikeTooLate()
    {
        if (CheckIfCanShow(En_MatchTutorial.PLAYER_TRICK_TOO_LATE))
        {
            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_PLAYER_TRICK_TOO_LATE");
            }
            vrcCurrentTutorial = En_MatchTutorial.PLAYER_TRICK_TOO_LATE;
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    private bool CheckForceLoadingAction(PlayerTouchedBallInfo vrpInfo, PlayerScript vrpSender)
    {
        // Example: a pass with force overflow and strength 0.3 returns true. At 0.5 or above, or
        // without overflow, the result is false.
        bool vrlIsPassOrStrike = vrpInfo.Pr_TouchType == En_PlayerTouchType.Pass || vrpInfo.Pr_TouchType == En_PlayerTouchType.Strike;
        bool vrlWasForceOverflow = vrpInfo.Pr_WasForceOverflow;
        bool vrlPercentPassStrenghtIsSmaller = vrpInfo.Pr_PercentPassStrenght < 0.5f;

        if (vrlIsPassOrStrike)
        {
            if (vrlWasForceOverflow)
            {
                if (vrlPercentPassStrenghtIsSmaller)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private bool ShowForceLoadingTutorial()
    {
        vrcCurrentTutorial = En_MatchTutorial.FORCE_LOADING;
        if (CheckIfCanShow(vrcCurrentTutorial))
        {
            if (SceneLoader.HasParams())
            {
                PopupText.text = vrcTextManager.Get("TUTORIAL_MATCH_FORCE_LOADING");
            }
            ShowPopup(vrcCurrentTutorial);
            return true;
        }
        return false;
    }

    public void OnToogleValueChanged(bool vrpValue)
    {
        // Skips the click while ShowPopup is resetting the toggles.
        if (vrcBlockSoundToogle)
        {
            return;
        }

        if (SceneLoader.HasParams())
        {
            MenuSoundManager.PlayBtnClick();
        }
    }

    public bool OnHardwareBackBtnPressed(bool vrpWithSound = false)
    {
        // Returns true without acting outside MatchScene or while an ad is showing. It also
        // returns true after closing an open popup, and false only when no popup is open.
        if (SceneLoader.IsCurrentScene("MatchScene") == false)
        {
            return true;
        }
        if (AdsManager.IsShowing)
        {
            return true;
        }

        if (Canvas.gameObject.activeInHierarchy)
        {
            if (vrpWithSound)
            {
                MenuSoundManager.PlayBtnClick();
            }
            HidePopup();
            return true;
        }

        return false;
    }

    public void OnSetterSelected(PlayerScript vrpPlayer)
    {
        // The target counts as central when |z| <= 2.5; for example, z = -1.8 passes and z = 3
        // does not. ShowSwipeTutorial runs before the bot check, so it is tried whenever the
        // target is central. The trick-possible tutorial follows only if no swipe popup opened,
        // the player is human and CanStrikeFromSecondBall allows it.
        bool vrlIsBallInMiddleOfNet = Mathf.Abs(Pr_BallTarget.z) <= 2.5f;
        if (vrlIsBallInMiddleOfNet && ShowSwipeTutorial() == false && vrpPlayer.Pr_TeamScript.IsBotAI == false)
        {
            TeamGamePlayController vrlController = vrpPlayer.Pr_TeamScript.GamePlayController;
            if (vrlController.Pass.CanStrikeFromSecondBall(vrlController))
            {
                ShowTrickyStrikePossibleTutorial();
            }
        }
    }

    public bool IsVisible()
    {
        return Canvas.gameObject.activeInHierarchy;
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }
}
