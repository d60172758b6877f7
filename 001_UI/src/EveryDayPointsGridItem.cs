/*
 * Draws one day's cell in the daily-reward grid and lets the player collect that day's stars. Init
 * fills in the day label from the TextManager held in SceneLoader params, and the star amount from
 * VirtualStoreAssets. It then calls SetState, which reads the points manager through the scene
 * manager and picks one of three looks: active, pick-up or completed. Each look shows one overlay
 * object and sets the clip and background sprites. The pick-up look runs a looping blink. A click
 * on the pick-up button switches the cell to completed with a fade-and-swap tween and passes the
 * day to the scene manager. OnDestroy tears down both tween flows, and Init must run before
 * SetState because SetState reads vrcManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item siatki - każdy dzień sekwencji dni premiowych.
/// </summary>
public class EveryDayPointsGridItem : MonoBehaviour
{
    public Text DayText;

    public Image Clip;
    public Image Background;

    /// <summary>
    /// Init writes the same star amount into every entry.
    /// </summary>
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
    /// Used in the currency key, compared with the manager's current cycle position, and offset
    /// into the tween ids so each cell's ids differ.
    /// </summary>
    public int Day;

    private EveryDayPointsSceneManager vrcManager;

    /// <summary>
    /// Starting at NONE means the first SetState call always applies sprites and overlays, because
    /// none of the state guards match.
    /// </summary>
    private En_EveryDayPointsGridItemState vrcCurrentState = En_EveryDayPointsGridItemState.NONE;

    /// <summary>
    /// Non-null only while the pick-up blink is running. StopBlinkPickUpText clears it.
    /// </summary>
    private GoTweenFlow vrcBlinkFlow;

    /// <summary>
    /// Set while the completed fade-and-swap runs. Its own completion handler clears it.
    /// </summary>
    private GoTweenFlow vrcBkgClipAnimFlow;

    /// <summary>
    /// Inicjalizacja.
    /// </summary>
    /// <param name="vrpManager"></param>
    public void Init(EveryDayPointsSceneManager vrpManager)
    {
        this.vrcManager = vrpManager;

        TextManager tmpTextManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        string tmpDayStr = tmpTextManager.Get("DAY");
        tmpDayStr += " " + this.Day.ToString();
        this.DayText.text = tmpDayStr;

        // For example, Day 3 gives "currency_from_every_day_points_day_3".
        string tmpKey = string.Format("currency_from_every_day_points_day_{0}", this.Day);

        int tmpDayStars = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(tmpKey);

        for (int i = 0; i < this.StarsText.Length; ++i)
        {
            this.StarsText[i].text = tmpDayStars.ToString();
        }

        this.PickUpText.text = tmpTextManager.Get("EVERY_DAY_POINTS_PICK_UP");

        this.SetState();
    }

    /// <summary>
    /// Ustawia stan.
    /// </summary>
    public void SetState()
    {
        // Current position in the reward cycle. The manager keeps it in the range 1..5.
        int tmpActiveDay = this.vrcManager.Pr_PointsManager.Pr_DaysSequence;
 
        int tmpHowManyDayInSequence = this.vrcManager.Pr_PointsManager.Pr_TotalDaysSequence;

        // Completed wins over everything else: a day whose reward can no longer be given is drawn
        // completed whatever its position.
        bool tmpIsCompleted = !this.vrcManager.Pr_PointsManager.CheckIfCanRewardForDay(this.Day);

        if (tmpIsCompleted)
        {
            this.SetCompletedState();
            return;
        }

        // Days after the current position are shown active (not yet reachable). Other days still
        // claimable get pick-up. With position 3, Day 4 and 5 are active, and unclaimed Day 1 to 3
        // are pick-up.
        bool tmpIsActiveState = this.Day > tmpActiveDay;

        if (tmpIsActiveState)
        {
            this.SetActiveState();
        }
        else
        {
            this.SetPickUpState();
        }
    }

    /// <summary>
    /// Ustawia stan Active.
    /// </summary>
    private void SetActiveState()
    {
        // The guard keeps repeated SetState calls from replaying Show and re-setting sprites.
        if (this.vrcCurrentState == En_EveryDayPointsGridItemState.ACTIVE)
        {
            return;
        }

        this.vrcCurrentState = En_EveryDayPointsGridItemState.ACTIVE;

        // Stopping the blink also puts the indicator, star text, plus image and pick-up text back
        // at full alpha.
        this.StopBlinkPickUpText();

        this.Clip.sprite = this.DayActiveClip;
        this.Background.sprite = this.DayActiveBkg;

        this.DayActiveObj.SetActive(true);
        this.DayActiveAnim.Show(0.3f);

        this.DayPickUpObj.SetActive(false);

        this.DayCompletedObj.SetActive(false);
    }

    /// <summary>
    /// Ustawia stan PickUp.
    /// </summary>
    private void SetPickUpState()
    {
        if (this.vrcCurrentState == En_EveryDayPointsGridItemState.CHECK)
        {
            return;
        }

        this.vrcCurrentState = En_EveryDayPointsGridItemState.CHECK;

        // Pick-up uses the same sprites as active. Only the overlay object and the blink differ.
        this.Clip.sprite = this.DayActiveClip;
        this.Background.sprite = this.DayActiveBkg;

        this.StartBlinkPickUpText();

        this.DayActiveObj.SetActive(false);

        this.DayPickUpObj.SetActive(true);

        this.DayCompletedObj.SetActive(false);

        this.DayPickUpAnim.Show(0.3f);
    }

    /// <summary>
    /// Ustawia stan Completed.
    /// </summary>
    private void SetCompletedState(bool vrpWithClipAndBackgroundAnim = false)
    {
        if (this.vrcCurrentState == En_EveryDayPointsGridItemState.COMPLETED)
        {
            return;
        }

        this.vrcCurrentState = En_EveryDayPointsGridItemState.COMPLETED;

        this.StopBlinkPickUpText();

        // The animated swap is asked for only from the button click. The SetState path swaps
        // sprites at once.
        if (vrpWithClipAndBackgroundAnim)
        {
            this.StartClipAndBackgroundAnim(this.Clip, this.Background, this.DayCompletedClip, this.DayCompletedBkg);
        }
        else
        {
            this.Clip.sprite = this.DayCompletedClip;
            this.Background.sprite = this.DayCompletedBkg;
        }

        this.DayActiveObj.SetActive(false);

        this.DayPickUpObj.SetActive(false);

        this.DayCompletedObj.SetActive(true);
        this.DayCompletedAnim.Show(0.3f);
    }

    /// <summary>
    /// Zdarzenie przeniesienia czarnej gwiazdki na dałonkę.
    /// </summary>
    public void OnPickUpBtnClick()
    {
        MenuSoundManager.PlayBtnClick(true);

        // Visuals switch first and set the state to COMPLETED, so a later SetState that also finds
        // the day completed is a no-op.
        this.SetCompletedState(true);

        this.vrcManager.SetRewardForDay(this.Day);
    }

    /// <summary>
    /// Odpalenie animacji wymiany ikony.
    /// </summary>
    /// <param name="vrpClipImg"></param>
    /// <param name="vrpBkgImage"></param>
    /// <param name="vrpNewClipSprite"></param>
    /// <param name="vrpNewBkgSprite"></param>
    private void StartClipAndBackgroundAnim(Image vrpClipImg,
        Image vrpBkgImage,
        Sprite vrpNewClipSprite,
        Sprite vrpNewBkgSprite)
    {
        // The starting colours are kept so the second pair of tweens can fade back to them.
        Color tmpClipColor = vrpClipImg.color;
        Color tmpBkgColor = vrpBkgImage.color;

        Color tmpDestClipColor = tmpClipColor;
        // The clip fades out fully, while the background only drops to 0.3 alpha.
        tmpDestClipColor.a = 0f;

        Color tmpDestBkgColor = tmpBkgColor;
        tmpDestBkgColor.a = 0.3f;

        // Ids are 300/400/500/600 plus Day. For Day 2 that gives 302, 402, 502 and 602, apart from
        // the blink's 102 and 202.
        GoTween tmpClipTween = new GoTween(vrpClipImg, 0.3f, new GoTweenConfig().setId(300 + this.Day).colorProp("color", tmpDestClipColor).setEaseType(GoEaseType.SineOut));

        GoTween tmpBkgTween = new GoTween(vrpBkgImage, 0.3f, new GoTweenConfig().setId(400 + this.Day).colorProp("color", tmpDestBkgColor).setEaseType(GoEaseType.SineOut));

        // Sprites are swapped when the fade-out ends at 0.3 s, while both images are dimmed and
        // before the fade-in starts.
        tmpBkgTween.setOnCompleteHandler(x =>
        {
            vrpClipImg.sprite = vrpNewClipSprite;
            vrpBkgImage.sprite = vrpNewBkgSprite;
        });


        GoTween tmpClipTwo = new GoTween(vrpClipImg, 0.3f, new GoTweenConfig().setId(500 + this.Day).colorProp("color", tmpClipColor).setEaseType(GoEaseType.SineIn));

        GoTween tmpBkgTwo = new GoTween(vrpBkgImage, 0.3f, new GoTweenConfig().setId(600 + this.Day).colorProp("color", tmpBkgColor).setEaseType(GoEaseType.SineIn));



        this.vrcBkgClipAnimFlow = new GoTweenFlow();
        this.vrcBkgClipAnimFlow.insert(0f, tmpClipTween);
        this.vrcBkgClipAnimFlow.insert(0f, tmpBkgTween);

        // The fade-back starts at 0.35 s, after a 0.05 s gap, so the whole flow lasts 0.65 s.
        this.vrcBkgClipAnimFlow.insert(0.35f, tmpClipTwo);
        this.vrcBkgClipAnimFlow.insert(0.35f, tmpBkgTwo);

        this.vrcBkgClipAnimFlow.setOnCompleteHandler(x =>
        {
            // Clearing the field keeps OnDestroy from acting on a flow that has already finished.
            this.vrcBkgClipAnimFlow = null;
        });

        this.vrcBkgClipAnimFlow.play();
    }

    /// <summary>
    /// Rozpoczyna miganie indykatora gwiazdki.
    /// </summary>
    private void StartBlinkPickUpText()
    {
        // Any running blink is torn down first, so at most one blink flow exists per cell.
        this.StopBlinkPickUpText();

        vrcBlinkFlow = new GoTweenFlow();

        Color tmpColor = this.PickUpText.color;
        Color tmpDestColor = this.PickUpText.color;
        this.PickUpText.color = tmpDestColor;
        // tmpDestColor (alpha 1) is the fade-in target and tmpColor (alpha 0) is the fade-out
        // target.
        tmpDestColor.a = 1f;
        tmpColor.a = 0f;

        // The first tween fades the text out over 1 s.
        GoTween tmpFirstTween = new GoTween(this.PickUpText, 1f, new GoTweenConfig().setId(100 + this.Day).colorProp("color", tmpColor).setEaseType(GoEaseType.SineOut));
        // On each frame the text's alpha is copied onto the indicator, star text and plus image,
        // so all four blink together.
        tmpFirstTween.setOnUpdateHandler(x =>
        {
            Color tmpUpdateColor = this.IndicatorImg.color;
            tmpUpdateColor.a = this.PickUpText.color.a;
            this.IndicatorImg.color = tmpUpdateColor;

            Color tmpUpdateColor2 = this.StarText.color;
            tmpUpdateColor2.a = this.PickUpText.color.a;
            this.StarText.color = tmpUpdateColor2;


            Color tmpUpdateColor3 = this.PlusImg.color;
            tmpUpdateColor3.a = this.PickUpText.color.a;
            this.PlusImg.color = tmpUpdateColor3;
        });

        GoTween tmpSecondTween = new GoTween(this.PickUpText, 1, new GoTweenConfig().setId(200 + this.Day).colorProp("color", tmpDestColor).setEaseType(GoEaseType.SineIn));
        tmpSecondTween.setOnUpdateHandler(x =>
        {
            Color tmpUpdateColor = this.IndicatorImg.color;
            tmpUpdateColor.a = this.PickUpText.color.a;
            this.IndicatorImg.color = tmpUpdateColor;

            Color tmpUpdateColor2 = this.StarText.color;
            tmpUpdateColor2.a = this.PickUpText.color.a;
            this.StarText.color = tmpUpdateColor2;

            Color tmpUpdateColor3 = this.PlusImg.color;
            tmpUpdateColor3.a = this.PickUpText.color.a;
            this.PlusImg.color = tmpUpdateColor3;
        });

        this.vrcBlinkFlow.insert(0f, tmpFirstTween);
        // The fade-in starts at 1.1 s, leaving 0.1 s fully transparent, so one cycle takes 2.1 s.
        this.vrcBlinkFlow.insert(1.1f, tmpSecondTween);

        this.vrcBlinkFlow.setOnCompleteHandler(x =>
        {
            // Restarting on completion loops the blink until StopBlinkPickUpText removes this
            // handler.
            this.vrcBlinkFlow.restart(true);
        });

        this.vrcBlinkFlow.play();
    }

    /// <summary>
    /// Zatrzymuje migniecie indykatora gwiazdki.
    /// </summary>
    private void StopBlinkPickUpText()
    {
        if (this.vrcBlinkFlow != null)
        {
            // The handler is removed before pause and destroy so the completion callback cannot
            // restart the flow.
            this.vrcBlinkFlow.setOnCompleteHandler(null);
            this.vrcBlinkFlow.pause();
            this.vrcBlinkFlow.destroy();
            this.vrcBlinkFlow = null;

            // Full alpha is restored on all four elements so other states never show them
            // half-faded.
            Color tmpColor = this.IndicatorImg.color;
            tmpColor.a = 1;
            this.IndicatorImg.color = tmpColor;

            Color tmpColor2 = this.StarText.color;
            tmpColor2.a = 1;
            this.StarText.color = tmpColor2;

            Color tmpColor3 = this.PlusImg.color;
            tmpColor3.a = 1;
            this.PlusImg.color = tmpColor3;

            Color tmpColor4 = this.PickUpText.color;
            tmpColor4.a = 1;
            this.PickUpText.color = tmpColor4;
        }

    }

    /// <summary>
    /// Unity calls this when the object is destroyed. Both flows are stopped so no tween keeps
    /// writing to this cell's components.
    /// </summary>
    public void OnDestroy()
    {
        this.StopBlinkPickUpText();

        if (this.vrcBkgClipAnimFlow != null)
        {
            this.vrcBkgClipAnimFlow.pause();
            this.vrcBkgClipAnimFlow.destroy();
            this.vrcBkgClipAnimFlow = null;
        }
    }

    /// <summary>
    /// Raportuje odbiór nagrody.
    /// </summary>
    private void ReportGetReward()
    {
        string tmpLabel = string.Format(GAHelper.LabelDay, this.Day);
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionEveryDayPointsGetReward, tmpLabel, 0);
    }
}
