/*
 * Drives one day's cell in a daily reward grid. Init fills in the day label and this day's
 * currency amount, stores the scene manager, and then calls SetState. SetState checks the
 * manager's PointsManager and picks one of three looks. A day that can no longer be rewarded is
 * completed. A day past DaysSequence is active. Any other day is ready to pick up. The pick-up
 * look runs a looping blink. Clicking pick-up crossfades the cell to completed and asks the
 * manager to reward the day. BeforeDispose stops both animation flows.
 */
using Core;
using Core.Attributes;
using Sounds;
using UI;
using UI.Controls;
using UI.EveryDayPointsLegacy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EveryDayPointsGridItemLegacy : CoreBehaviour
{
    public Text DayText;

    public Image Clip;
    public Image Background;
    public Text[] StarsText;

    public GameObject DayActiveObj;
    public Sprite DayActiveBkg;
    public Sprite DayActiveClip;
    public FadeAnim DayActiveAnim;

    public GameObject DayPickUpObj;
    public Text PickUpText;
    public Image IndicatorImg;
    public Image PlusImg;
    public Text StarText;
    public FadeAnim DayPickUpAnim;

    public GameObject DayCompletedObj;
    public Sprite DayCompletedBkg;
    public Sprite DayCompletedClip;
    public FadeAnim DayCompletedAnim;

    /// <summary>
    /// Day number of this cell; it appears in the label, the store action key and the reward check,
    /// and offsets the tween ids.
    /// </summary>
    public int Day;

    private EveryDayPointsSceneManagerLegacy _everyDayPointsSceneManagerLegacy;
    private GoTweenFlow _blinkFlow;
    private GoTweenFlow _backgroundBlinkAnimationFlow;

    [CoreInject]
    private GameTranslator _gameTranslator;

    /// <summary>
    /// Starts as NONE, so the first SetState always runs one state setter in full.
    /// </summary>
    private EveryDayPointsGridItemState _currentStage = EveryDayPointsGridItemState.NONE;

    public void Init(EveryDayPointsSceneManagerLegacy vrpManager)
    {
        Initialize();
        _everyDayPointsSceneManagerLegacy = vrpManager;

        var text = _gameTranslator.Translate("DAY");
        // For example, if "DAY" translates to "Day" and Day is 3, the label reads "Day 3".
        text = text + " " + Day;
        DayText.text = text;

        // The key is built from Day: Day 5 reads the amount for
        // "currency_from_every_day_points_day_5". Every StarsText entry shows this same amount.
        var coinsAmount = Saveable.VirtualStoreAssets.GetVirtualCurrencyAmountFromAction($"currency_from_every_day_points_day_{Day}");
        foreach (var t in StarsText)
        {
            t.text = coinsAmount.ToString();
        }

        PickUpText.text = _gameTranslator.Translate("EVERY_DAY_POINTS_PICK_UP");
        // Must come after the manager is stored above, because SetState reads PointsManager
        // through it.
        SetState();
    }

    public void SetState()
    {
        var sequenceDay = _everyDayPointsSceneManagerLegacy.PointsManager.DaysSequence;
        // Being already rewarded takes precedence over the day comparison below.
        var vrpAlreadyRewarded = !_everyDayPointsSceneManagerLegacy.PointsManager.CheckIfCanRewardForDay(Day);
        if (vrpAlreadyRewarded)
        {
            SetCompletedState();
            return;
        }

        // With DaysSequence 3, Day 4 becomes active, while an unrewarded Day 2 or 3 becomes
        // pick-up.
        if (Day > sequenceDay)
        {
            SetActiveState();
        }
        else
        {
            SetPickUpState();
        }
    }

    private void SetActiveState()
    {
        // Returning early on a repeat call keeps running animations from being rebuilt or
        // replayed.
        if (_currentStage == EveryDayPointsGridItemState.Active)
        {
            return;
        }
        _currentStage = EveryDayPointsGridItemState.Active;

        // Ends any blink left over from the pick-up state and restores full alpha on its elements.
        StopBlinkPickUpText();
        Clip.sprite = DayActiveClip;
        Background.sprite = DayActiveBkg;

        DayActiveObj.SetActive(true);
        DayActiveAnim.Show(0f);

        DayPickUpObj.SetActive(false);
        DayCompletedObj.SetActive(false);
    }

    private void SetPickUpState()
    {
        if (_currentStage == EveryDayPointsGridItemState.Check)
        {
            return;
        }
        // The pick-up look is stored as Check.
        _currentStage = EveryDayPointsGridItemState.Check;

        Clip.sprite = DayActiveClip;
        Background.sprite = DayActiveBkg;

        // StartBlinkPickUpText stops any existing flow first, so at most one blink loop runs per
        // item.
        StartBlinkPickUpText();

        DayActiveObj.SetActive(false);

        DayPickUpObj.SetActive(true);

        DayCompletedObj.SetActive(false);
        DayPickUpAnim.Show(0f);
    }

    /// <summary>
    /// Only the click path passes true to get the crossfade; the SetState path swaps the sprites at
    /// once.
    /// </summary>
    private void SetCompletedState(bool vrpWithClipAndBackgroundAnim = false)
    {
        if (_currentStage == EveryDayPointsGridItemState.Completed)
        {
            return;
        }
        _currentStage = EveryDayPointsGridItemState.Completed;

        StopBlinkPickUpText();
        if (vrpWithClipAndBackgroundAnim)
        {
            StartClipAndBackgroundAnim(Clip, Background, DayCompletedClip, DayCompletedBkg);
        }
        else
        {
            Clip.sprite = DayCompletedClip;
            Background.sprite = DayCompletedBkg;
        }

        DayActiveObj.SetActive(false);
        DayPickUpObj.SetActive(false);
        DayCompletedObj.SetActive(true);
        DayCompletedAnim.Show(0f);
    }

    public void OnPickUpBtnClick()
    {
        Publish(new ButtonClickEvent(true));
        // This is set before the manager is notified. Once _currentStage is Completed, a later
        // SetState for this rewarded day returns early instead of replacing the crossfade with an
        // instant swap.
        SetCompletedState(true);
        _everyDayPointsSceneManagerLegacy.SetRewardForDay(Day);
    }

    /// <summary>
    /// Both images ease over 0.3s with cubicIn: clip alpha goes to 0, background alpha to 0.3. At
    /// 0.35s both ease back to their starting colors over 0.3s with cubicOut, so the whole effect
    /// ends at about 0.65s.
    /// </summary>
    private void StartClipAndBackgroundAnim(Image clipImage, Image backgroundImage, Sprite newClipSprite, Sprite newBackgroundSprite)
    {
        var clipImageStartColor = clipImage.color;
        var backgroundImageStartColor = backgroundImage.color;

        var clipImageMiddleColor = clipImageStartColor;
        clipImageMiddleColor.a = 0f;
        var backgroundImageMiddleColor = backgroundImageStartColor;
        backgroundImageMiddleColor.a = 0.3f;

        var clipImageStartToMiddleTween = new GoTween(clipImage, 0.3f, new GoTweenConfig()
                .setId(300 + Day)
                .colorProp("color", clipImageMiddleColor)
                .setEaseType(GoEaseType.cubicIn));
        var backgroundImageStartToMiddleTween = new GoTween(backgroundImage, 0.3f, new GoTweenConfig()
                .setId(400 + Day)
                .colorProp("color", backgroundImageMiddleColor)
                .setEaseType(GoEaseType.cubicIn));

        // The sprites are swapped while the images are at their dimmest, so the change is hidden
        // by the fade.
        backgroundImageStartToMiddleTween.setOnCompleteHandler(x =>
        {
            clipImage.sprite = newClipSprite;
            backgroundImage.sprite = newBackgroundSprite;
        });

        var clipImageMiddleToStartTween = new GoTween(clipImage, 0.3f, new GoTweenConfig()
            .setId(500 + Day)
            .colorProp("color", clipImageStartColor)
            .setEaseType(GoEaseType.cubicOut));
        var backgroundImageMiddleToStartTween = new GoTween(backgroundImage, 0.3f, new GoTweenConfig()
            .setId(600 + Day)
            .colorProp("color", backgroundImageStartColor)
            .setEaseType(GoEaseType.cubicOut));

        _backgroundBlinkAnimationFlow = new GoTweenFlow();
        _backgroundBlinkAnimationFlow.insert(0f, clipImageStartToMiddleTween);
        _backgroundBlinkAnimationFlow.insert(0f, backgroundImageStartToMiddleTween);

        _backgroundBlinkAnimationFlow.insert(0.35f, clipImageMiddleToStartTween);
        _backgroundBlinkAnimationFlow.insert(0.35f, backgroundImageMiddleToStartTween);

        // Clearing the field lets BeforeDispose skip a flow that has already finished.
        _backgroundBlinkAnimationFlow.setOnCompleteHandler(x =>
        {
            _backgroundBlinkAnimationFlow = null;
        });
        _backgroundBlinkAnimationFlow.play();
    }

    /// <summary>
    /// One cycle fades PickUpText to alpha 0 over 1s, then starts at 1.1s and fades back to alpha 1
    /// over 1s. The complete handler restarts the cycle, so it loops until StopBlinkPickUpText
    /// runs.
    /// </summary>
    private void StartBlinkPickUpText()
    {
        StopBlinkPickUpText();

        _blinkFlow = new GoTweenFlow();

        var pickUpTextInColor = PickUpText.color;
        var pickUpTextOutColor = PickUpText.color;

        PickUpText.color = pickUpTextOutColor;
        pickUpTextOutColor.a = 1f;
        // Despite the names, fadeInTween takes the text to alpha 0 and fadeOutTween brings it back
        // to 1.
        pickUpTextInColor.a = 0f;

        var fadeInTween = new GoTween(PickUpText, 1f, new GoTweenConfig()
            .setId(100 + Day)
            .colorProp("color", pickUpTextInColor)
            .setEaseType(GoEaseType.cubicIn));
        // Each frame, the text's current alpha is copied onto the indicator, star text and plus
        // image, keeping their RGB, so all four blink together.
        fadeInTween.setOnUpdateHandler(x =>
        {
            var indicatorTempColor = IndicatorImg.color;
            indicatorTempColor.a = PickUpText.color.a;
            IndicatorImg.color = indicatorTempColor;

            indicatorTempColor = StarText.color;
            indicatorTempColor.a = PickUpText.color.a;
            StarText.color = indicatorTempColor;

            indicatorTempColor = PlusImg.color;
            indicatorTempColor.a = PickUpText.color.a;
            PlusImg.color = indicatorTempColor;
        });

        var fadeOutTween = new GoTween(PickUpText, 1f, new GoTweenConfig()
            .setId(200 + Day)
            .colorProp("color", pickUpTextOutColor)
            .setEaseType(GoEaseType.cubicOut));
        fadeOutTween.setOnUpdateHandler(x =>
        {
            var indicatorTempColor = IndicatorImg.color;
            indicatorTempColor.a = PickUpText.color.a;
            IndicatorImg.color = indicatorTempColor;

            indicatorTempColor = StarText.color;
            indicatorTempColor.a = PickUpText.color.a;
            StarText.color = indicatorTempColor;

            indicatorTempColor = PlusImg.color;
            indicatorTempColor.a = PickUpText.color.a;
            PlusImg.color = indicatorTempColor;
        });

        _blinkFlow.insert(0f, fadeInTween);
        _blinkFlow.insert(1.1f, fadeOutTween);

        // Restarting on completion is what makes the blink loop forever.
        _blinkFlow.setOnCompleteHandler(x =>
        {
            _blinkFlow.restart();
        });
        _blinkFlow.play();
    }

    private void StopBlinkPickUpText()
    {
        if (_blinkFlow != null)
        {
            // The complete handler is removed first so the looping handler cannot restart the flow
            // while it is torn down.
            _blinkFlow.setOnCompleteHandler(null);
            _blinkFlow.pause();
            _blinkFlow.destroy();
            _blinkFlow = null;
            // The blink may have stopped mid-fade, so all four elements are forced back to alpha
            // 1.
            var tempColor = IndicatorImg.color;
            tempColor.a = 1f;
            IndicatorImg.color = tempColor;

            tempColor = StarText.color;
            tempColor.a = 1f;
            StarText.color = tempColor;

            tempColor = PlusImg.color;
            tempColor.a = 1f;
            PlusImg.color = tempColor;

            tempColor = PickUpText.color;
            tempColor.a = 1f;
            PickUpText.color = tempColor;
        }
    }

    /// <summary>
    /// Stops both flows so no tween keeps changing this item's images or text after it is disposed.
    /// </summary>
    protected override void BeforeDispose()
    {
        StopBlinkPickUpText();

        if (_backgroundBlinkAnimationFlow != null)
        {
            _backgroundBlinkAnimationFlow.pause();
            _backgroundBlinkAnimationFlow.destroy();
            _backgroundBlinkAnimationFlow = null;
        }
    }
}
