/*
 * Runs the ball-selection screen. On start it loads the ball catalogue, binds each catalogue entry
 * to the grid item at the same position, and reports an achievement check with the number of
 * unlocked balls. A click on a grid item buys a locked ball when the store allows it, or otherwise
 * opens the experience popup and stops there. Otherwise the ball's id is stored in the current
 * game's result, the grid is redrawn and the game is saved. Grid positions index both
 * BallGridItems and the catalogue lists, so the two must have the same length and order.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChangeBallSceneManager : MonoBehaviour
{
    public GameObject GlobalLock;

    public TopBarScript TopBar;

    public ExperiencePopupController ExperiencePopup;

    public BallGridItem[] BallGridItems;

    /// <summary>
    /// Catalogue list taken once in Start. OnBallBtnClick and GetUnlockedBallsCount index it by
    /// grid position, while ReloadBalls fetches a fresh list on every call.
    /// </summary>
    private List<BallProduct> vrcBalls;

    public GameSaveManager Pr_GameSave { get; set; }

    private void Start()
    {
        Pr_GameSave = FindObjectOfType<GameSaveManager>();
        vrcBalls = VirtualStoreAssets.GetBalls();

        // The popup passes this name as keyLastSceneName when it loads the academy scene directly.
        ExperiencePopup.Pr_CurrentSceneName = "BallSelectScene";

        // Only when scene params already exist does this screen record BeforeMatchSummaryScene as
        // the last scene.
        if (SceneLoader.HasParams())
        {
            SceneLoader.AddParams("keyLastSceneName", "BeforeMatchSummaryScene");
        }

        ReloadBalls();

        // achievement
        En_TeamCompetitionType vrpCompetitionType = Pr_GameSave.Pr_CurrentGameSaveInfo.Pr_CompetitionType;
        AchievementInfo vrpAchievementInfo = AchievementInfo.CreateCheckBalls(vrpCompetitionType, GetUnlockedBallsCount());
        AchievementsManager.AchievementEvent(vrpAchievementInfo);
    }

    void Update()
    {
        // Escape is ignored while an ad is showing. The popup gets the first chance to consume it;
        // only if it declines is input locked and the top bar's back action run.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (AdsManager.IsShowing)
            {
                return;
            }
            MenuSoundManager.PlayBtnClick(true);
            if (ExperiencePopup.OnHardwareButtonBackClicked())
            {
                return;
            }
            LockClick();
            TopBar.OnBackButtonClicked();
        }
    }

    private void ReloadBalls()
    {
        List<BallProduct> vrpBallList = VirtualStoreAssets.GetBalls();

        int vrpBallsCount = vrpBallList.Count;

        // Positions map one-to-one onto the grid, so a length mismatch throws rather than leaving
        // items unbound or out of range.
        if (vrpBallsCount != BallGridItems.Length)
        {
            throw new System.Exception("Nieprawidlowa ilosc pilek");
        }

        int vrpCurrentBallPosition = Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_BallId;

        for (int ballPos = 0; ballPos < vrpBallsCount; ballPos++)
        {
            BallGridItem vrpBallGridItem = BallGridItems[ballPos];
            BallProduct vrpItem = vrpBallList[ballPos];

            // The last argument is true only for the item whose product id equals the saved ball
            // id. For example, a saved id of 3 marks the product with Pr_Id 3 as selected.
            vrpBallGridItem.SetData(this, ballPos, vrpItem, vrpCurrentBallPosition == vrpItem.Pr_Id);
        }
    }

    private int GetUnlockedBallsCount()
    {
        int vrpCount = 0;
        foreach (BallProduct vrpBall in vrcBalls)
        {
            // The ball with id 1 is never counted. For example, ids 1, 2 and 3 all unlocked give a
            // count of 2.
            if (vrpBall.Pr_Id == 1)
            {
                continue;
            }
            if (!vrpBall.Pr_IsLock)
            {
                vrpCount++;
            }
        }
        return vrpCount;
    }

    /// <summary>
    /// A coroutine that waits vrpDelay seconds and then loads the scene; it has to be started with
    /// StartCoroutine.
    /// </summary>
    private IEnumerator OpenScene(string vrpSceneName, float vrpDelay = 0f)
    {
        yield return new WaitForSeconds(vrpDelay);
        SceneLoader.LoadScene(vrpSceneName);
    }

    public void OnBallBtnClick(int vrpBallPosition)
    {
        BallGridItem vrpBallGridItem = BallGridItems[vrpBallPosition];
        BallProduct vrpBallProduct = vrcBalls[vrpBallPosition];

        // For a locked ball: if the purchase is allowed, buy it, refresh the experience bar, and
        // report the achievement with the new unlocked count plus an analytics event. If not, show
        // the popup with its no-experience title and leave the selection unchanged.
        if (vrpBallProduct.Pr_IsLock)
        {
            bool vrpAllowPurchase = VirtualStoreAssets.CheckIfPurhaseIsAllowed(vrpBallProduct);

            if (vrpAllowPurchase)
            {
                VirtualStoreAssets.BuyVirtualProduct(vrpBallProduct);

                ExperiencePopup.RefreshTrainerExperienceValue();

                // achievement
                En_TeamCompetitionType vrpCompetitionType = Pr_GameSave.Pr_CurrentGameSaveInfo.Pr_CompetitionType;
                AchievementInfo vrpAchievementInfo = AchievementInfo.CreateNewBall(vrpCompetitionType, GetUnlockedBallsCount());
                AchievementsManager.AchievementEvent(vrpAchievementInfo);

                //GameAnalytics
                ReportUnlockBall(vrpBallProduct);
            }
            else
            {
                ExperiencePopup.Show(false);
                return;
            }
        }

        // The comparison is made before the overwrite, so it tells whether the player tapped the
        // already-selected ball.
        bool vrpSameBall = Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_BallId == vrpBallProduct.Pr_Id;
        Pr_GameSave.Pr_CurrentGame.Pr_Result.Pr_BallId = vrpBallProduct.Pr_Id;
        // The grid is redrawn so the selection marker moves to the new ball before the save.
        ReloadBalls();

        Pr_GameSave.Pr_CurrentGame.Save();

        // Tapping the current ball again confirms the choice and leaves the screen. Choosing a
        // different ball only reports the change and stays here.
        if (vrpSameBall)
        {
            LockClick();
            TopBar.OnBackButtonClicked();
        }
        else
        {
            ReportChangeBall(vrpBallProduct);
        }
    }

    private void LockClick()
    {
        GlobalLock.SetActive(true);
    }

    private void ReportChangeBall(I_VirtualProduct vrpProduct)
    {
        GAHelper.ReportEvent(GAHelper.CategoryGameSettings, GAHelper.ActionChangeBall, vrpProduct.GetProductId(), 0L);
    }

    private void ReportUnlockBall(I_VirtualProduct vrpProduct)
    {
        // The ball's price is sent as the event value.
        GAHelper.ReportEvent(GAHelper.CategoryPayment, GAHelper.ActionUnlockBall, vrpProduct.GetProductId(), vrpProduct.GetPrice());
    }
}
