/*
 * Shows the end-of-set and end-of-match popups and commits points when the player confirms. On
 * game load it sets the team names by language and loads both flag sprites from the "flags"
 * bundle, keeping the handles for disposal. Set and match events pass in a GameRulesPoints object
 * that replaces the injected one. If the point popup is still visible, the result popup appears
 * two seconds later. Confirming commits the set point unless the match should end, and always
 * commits the match point.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Localization;
using Match.InGameEvents;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using UnityEngine;

namespace Legacy.GameScene
{
    public class MatchPopupManager : CoreBehaviour
    {
        [SerializeField] private GameObject _popupObj;

        [SerializeField] private GameObject _pointPopupObj;

        [SerializeField] private UnityEngine.UI.Text _topBarTitle;

        [SerializeField] private UnityEngine.UI.Text _scoreText;

        [SerializeField] private UnityEngine.UI.Image _flagTeamA;

        [SerializeField] private UnityEngine.UI.Image _flagTeamB;

        [SerializeField] private UnityEngine.UI.Text _nameTeamA;

        [SerializeField] private UnityEngine.UI.Text _nameTeamB;

        /// <summary>
        /// Holds the flag asset handles loaded in InitGUI so that BeforeDispose can release them.
        /// The capacity of 2 is one flag per team.
        /// </summary>
        [Core.Reflection.Dispose] private readonly List<SmartAsset<Sprite>> _flagsHolder = new List<SmartAsset<Sprite>>(2);

        [CoreInject] private AssetBundleManager _assetBundleManager;

        [CoreInject] private GameRulesPoints _gameRulesPoints;

        [CoreInject] private GameRules _gameRules;

        [CoreInject] private UI.GameTranslator _translator;

        [CoreRegisterEventHandler(typeof(GameLoadedEvent), false)]
        private void OnGameLoadedEvent(object sender, System.EventArgs arg)
        {
            InitGUI();
        }

        [CoreRegisterEventHandler(typeof(TeamWonMatchPreviousEvent), false)]
        private void OnTeamWonMatchPreviousEvent(object sender, System.EventArgs arg)
        {
            TeamWonMatchPreviousEvent convertedArg = (TeamWonMatchPreviousEvent) arg;
            // The event's points replace the injected instance, so OnConfirmButtonClick later
            // commits against this object.
            _gameRulesPoints = convertedArg.Points;
            // If the point popup is still on screen, a coroutine shows the result popup after 2
            // seconds; otherwise it appears at once.
            if (_pointPopupObj.activeSelf)
            {
                StartCoroutine(ShowMatchFinishedPopupDelay(_gameRulesPoints, 2f));
            }
            else
            {
                ShowMatchFinishedPopup(_gameRulesPoints);
            }
        }

        [CoreRegisterEventHandler(typeof(GameTeamScoredSetPreviousEvent), false)]
        private void OnGameTeamScoredSetPreviousEvent(object sender, System.EventArgs arg)
        {
            var argConvert = (GameTeamScoredSetPreviousEvent) arg;
            _gameRulesPoints = argConvert.Points;
            // When this set also ends the match, the set point is committed right away and no set
            // popup is shown.
            if (_gameRulesPoints.CheckMatchShouldEnd())
            {
                _gameRulesPoints.CommitSetPointToTeam();
                return;
            }
            if (_pointPopupObj.activeSelf)
            {
                StartCoroutine(ShowSetFinishedPopupDelay(_gameRulesPoints, 2f));
            }
            else
            {
                ShowSetFinishedPopup(_gameRulesPoints);
            }
        }

        private void InitGUI()
        {
            var firstTeamInfo = _gameRules.SavedGame.Value.TeamUpInfo.Team;
            var secondInfo = _gameRules.SavedGame.Value.TeamDownInfo.Team;
            // Flags load asynchronously, so the sprites are set only when the bundle callback
            // runs. The names below are set immediately.
            StartCoroutine(_assetBundleManager.GetAssetBundleAsync("flags", bundle =>
            {
                var flag = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", firstTeamInfo.FlagFileName);
                _flagsHolder.Add(flag);
                _flagTeamA.sprite = flag.Value;
                var flag2 = _assetBundleManager.GetAssetFromBundle<Sprite>("flags", secondInfo.FlagFileName);
                _flagsHolder.Add(flag2);
                _flagTeamB.sprite = flag2.Value;
            }));

            // Any language other than English shows the Polish team names.
            var polishLanguage = LanguagesManager.CurrentLanguage != GameLanguage.ENG;
            _nameTeamA.text = polishLanguage ? firstTeamInfo.PolishName : firstTeamInfo.EnglishName;
            _nameTeamB.text = polishLanguage ? secondInfo.PolishName : secondInfo.EnglishName;
        }

        IEnumerator ShowMatchFinishedPopupDelay(GameRulesPoints gameRulesPoints, float delay)
        {
            yield return new WaitForSeconds(delay);
            ShowMatchFinishedPopup(gameRulesPoints);
        }

        private void ShowMatchFinishedPopup(GameRulesPoints gameRulesPoints)
        {
            // The winner is taken to be the team that scored the last point, compared with the
            // player's team id.
            int lastPointTeamId = gameRulesPoints.PointsInfo.LastScoredPointTeamId;
            bool playerWon = _gameRules.SavedGame.Value.PlayerTeamId == lastPointTeamId;

            // The match popup shows set counts, while the set popup shows point counts.
            _scoreText.text = GetSetText(gameRulesPoints);
            string titleText = playerWon ? _translator.Translate("YOU_WON_THE_MATCH") : _translator.Translate("YOU_LOST_THE_MATCH");
            _topBarTitle.text = titleText;
            _popupObj.SetActive(true);
        }

        IEnumerator ShowSetFinishedPopupDelay(GameRulesPoints _gameRulesPoints, float delay)
        {
            yield return new WaitForSeconds(delay);
            ShowSetFinishedPopup(_gameRulesPoints);
        }

        private void ShowSetFinishedPopup(GameRulesPoints gamesRulesPoints)
        {
            int lastPointTeamId = _gameRulesPoints.PointsInfo.LastScoredPointTeamId;
            bool playerWon = _gameRules.SavedGame.Value.PlayerTeamId == lastPointTeamId;

            _scoreText.text = GetScoreText(gamesRulesPoints);
            string titleText = playerWon ? _translator.Translate("YOU_WON_THE_SET") : _translator.Translate("YOU_LOSE_THE_SET");
            _topBarTitle.text = titleText;
            _popupObj.SetActive(true);
        }

        private string GetSetText(GameRulesPoints gameRulesPoints)
        {
            int upSetCount = gameRulesPoints.PointsInfo.TeamUpSets;
            int downSetCount = gameRulesPoints.PointsInfo.TeamDownSets;

            // Counts are printed with the first team first. For example, up 2 and down 1 with
            // FirstTeamIsUp false gives "1 - 2".
            if (_gameRules.SavedGame.Value.FirstTeamIsUp)
            {
                return $"{upSetCount} - {downSetCount}";
            }

            return $"{downSetCount} - {upSetCount}";
        }

        private string GetScoreText(GameRulesPoints vrpGameRulesPoints)
        {
            int upPointsCount = vrpGameRulesPoints.PointsInfo.TeamUpPoints;
            int downPointsCount = vrpGameRulesPoints.PointsInfo.TeamDownPoints;

            if (_gameRules.SavedGame.Value.FirstTeamIsUp)
            {
                return $"{upPointsCount} - {downPointsCount}";
            }

            return $"{downPointsCount} - {upPointsCount}";
        }

        private void HidePopup()
        {
            _popupObj.SetActive(false);
        }

        public void OnConfirmButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            HidePopup();
            // The set point is committed here only when the match should not end, because
            // OnGameTeamScoredSetPreviousEvent commits it itself in the ending case. The match
            // point is committed in both cases.
            if (!_gameRulesPoints.CheckMatchShouldEnd())
            {
                _gameRulesPoints.CommitSetPointToTeam();
            }
            _gameRulesPoints.CommitMatchPoint();
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            // Null-conditional calls let disposal go through even if the list or one of its
            // entries is null.
            _flagsHolder?.ForEach(s => s?.Dispose());
        }
    }
}
