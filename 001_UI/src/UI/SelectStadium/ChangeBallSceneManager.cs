/*
 * Drives the ball selection screen. On Start it sets the top bar title, reads the ball list from
 * the store, fills one BallGridItem per ball and reports the unlocked count to achievements. Grid
 * items call OnBallButtonClick with their index. A locked ball is bought first if the store allows
 * it; then the choice is written to the current game save and the grid is redrawn. Picking the
 * ball that is already current activates the global lock and publishes a hardware back event
 * instead.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Resources.ResourcesManagement;
using Saveable;
using Sounds;
using System;
using System.Collections.Generic;
using UI.Controls;
using UI.Experience;
using UnityEngine;

namespace UI.SelectStadium
{
    public class ChangeBallSceneManager : CoreBehaviour
    {
        [SerializeField]
        private GameObject _globalLock;

        [SerializeField]
        private BallGridItem[] _ballGridItems;

        [CoreInject]
        private GameSaveManager _gameSaveManager;

        [CoreInject]
        private VirtualStoreAssets _virtualStoreAssets;

        [CoreInject]
        private global::Achievements.AchievementsManager _achievementsManager;

        [CoreInject]
        private GameTranslator _gameTranslator;

        [CoreInject]
        private AssetBundleManager _assetBundleManager;

        private List<BallProduct> _balls;

        void Start()
        {
            this.Publish(new TopBarViewModel.ReloadTopBarEvent(_gameTranslator.Translate("CHANGE_BALL_TITLE")));
            // _balls must be set before ReloadBalls and GetUnlockedBallsCount, which both read it.
            _balls = _virtualStoreAssets.GetBalls();
            ReloadBalls();

            global::Achievements.AchievementInfo checkBallsInfo =
                global::Achievements.AchievementInfo.CreateCheckBalls(_gameSaveManager.CurrentGameSaveInfo.CompetitionType, GetUnlockedBallsCount());
            global::Achievements.AchievementsExtension.OnAchievementEvent(_achievementsManager, checkBallsInfo);
        }

        private void ReloadBalls()
        {
            // Walidacja
            int ballsCount = _virtualStoreAssets.GetBalls().Count;
            // Each grid item pairs with the ball at the same index. A count mismatch throws rather
            // than leaving cells unfilled or indexing past the array.
            if (ballsCount != _ballGridItems.Length)
            {
                throw new Exception("Nieprawidłowa ilość piłek.");
            }
            int currentBallId = _gameSaveManager.CurrentGame.Value.BallId;
            for (int i = 0; i < ballsCount; i++)
            {
                BallGridItem item = _ballGridItems[i];
                BallProduct ball = _balls[i];
                item.SetData(this, _gameTranslator, _assetBundleManager, i, ball, currentBallId == ball.Pr_Id);
            }
        }

        private int GetUnlockedBallsCount()
        {
            int unlockedBallsCount = 0;
            foreach (BallProduct ball in _balls)
            {
                // Ball id 1 is left out of the count. Example: id 1 and id 2 unlocked with id 3
                // locked gives 1.
                if (ball.Pr_Id != 1 && !ball.Pr_IsLock)
                {
                    unlockedBallsCount++;
                }
            }

            return unlockedBallsCount;
        }

        public void OnBallButtonClick(int ballPosition)
        {
            BallProduct currentBall = _balls[ballPosition];

            if (currentBall.Pr_IsLock)
            {
                // When the store refuses the purchase, the experience popup is shown and the
                // selection stays unchanged.
                if (!_virtualStoreAssets.CheckIfPurchaseIsAllowed(currentBall))
                {
                    ExperiencePopupHelper.ShowExperiencePopupEvent(ExperienceReportPlace.Ball);
                    return;
                }

                _virtualStoreAssets.BuyVirtualProductOffline(currentBall);
                this.Publish(new ExperienceGainedEvent());

                // The unlocked count is taken after the purchase call, and is reported as a
                // new-ball achievement event.
                global::Achievements.AchievementInfo newBallInfo =
                    global::Achievements.AchievementInfo.CreateNewBall(_gameSaveManager.CurrentGameSaveInfo.CompetitionType, GetUnlockedBallsCount());
                global::Achievements.AchievementsExtension.OnAchievementEvent(_achievementsManager, newBallInfo);

                Analytics.ReportHelper.ReportUnlockEffect(currentBall);
            }

            // This is read before BallId is overwritten, so it is true only when the clicked ball
            // was already the current one.
            bool backToSettings = _gameSaveManager.CurrentGame.Value.BallId == currentBall.Pr_Id;
            _gameSaveManager.CurrentGame.Value.BallId = currentBall.Pr_Id;
            // The grid is redrawn with the new current ball before the save is written.
            ReloadBalls();
            _gameSaveManager.CurrentGame.Save();
            if (backToSettings)
            {
                // The global lock is activated before the back event is published. In this path
                // the change-ball report is skipped.
                _globalLock.SetActive(true);
                this.Publish(new HardwareBackButtonEvent());
                return;
            }

            Analytics.ReportHelper.ReportChangeBall(currentBall);
        }
    }
}
