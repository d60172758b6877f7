/*
 * Builds the round-summary scene in Start. It stretches the content to a reference height,
 * publishes the top bar with play and back handlers, and has RoundSummaryManager compute the
 * qualified teams, lay them out and award any achievement. If the tournament is lost and the popup
 * has not been shown yet, it reports game over and asks whether to continue. Play moves to the
 * scene the manager picks, and back goes to the main menu.
 */
using Analytics;
using Core;
using Core.Attributes;
using Saveable;
using Sounds;
using Tournament;
using UI.Controls;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace UI.RoundSummary
{
    public class RoundSummarySceneManager : CoreBehaviour
    {
        [SerializeField] private GameObject _globalLock;

        [SerializeField] private GameObject _referenceSizeGameObject;

        [SerializeField] private GameObject _content;

        [SerializeField] private LayoutElement _contentLayout;

        [SerializeField] private RoundSummaryManager _roundSummaryManager;

        [SerializeField] private Text _greenBarText;

        [CoreInject] private TournamentManager _tournamentManager;

        [CoreInject] private GameTranslator _gameTranslator;

        [CoreInject] private GameSaveManager _gameSaveManager;

        private void Start()
        {
            // Forces a layout pass so the reference rect has its real height before it is copied
            // into minHeight.
            Canvas.ForceUpdateCanvases();
            _contentLayout.minHeight = (_referenceSizeGameObject.transform as RectTransform).rect.height;

            // The title comes from the phase that RoundSummaryManager read in its OnAwake.
            this.Publish(new TopBarViewModel.ReloadTopBarEvent(_roundSummaryManager.GetTopBarTitle(), false, false, OnPlayButtonClick, OnBackButtonClick));
            SetInitialData();
            CheckGameStateAndPerformProperAction();
        }

        private void SetInitialData()
        {
            _greenBarText.text = _gameTranslator.Translate("NEXT");

            // Must run before PopulateContent, which lays out the list built here.
            _roundSummaryManager.GetQualifiedTeams();
            _roundSummaryManager.PopulateContent(_content);
            _roundSummaryManager.AddAchievement();
        }

        private void CheckGameStateAndPerformProperAction()
        {
            if (_roundSummaryManager.CheckGameOver())
            {
                PerformGameOverProcedure();
            }
        }

        private void PerformGameOverProcedure()
        {
            ReportHelper.ReportGameOver(_tournamentManager.CompetitionInfo.DifficultyLevel);
            // Marked before the popup opens, so CheckGameOver returns false on later visits to
            // this scene.
            _tournamentManager.CompetitionInfo.GameOverPopupHasBeenShown = true;

            this.Publish(new ShowPopupEvent(
              PopupOptions.PositiveNegative,
              titleKey: null,
              messageKey: "YOUR_TEAM_LOOSE_TOURNAMENT_WANT_TO_CONTINUE_AND_SEE_RESULT",
              buttonPressCallBack: (PopupResult result) =>
              {
                  // A negative answer deletes the current save and goes to the main menu; any
                  // other result leaves the save and the scene as they are.
                  if (result.ResultType == PopupResultType.Negative)
                  {
                      _gameSaveManager.RemoveCurrentGame();
                      this.Publish(new SceneChangeEvent(SceneName.MainMenu));
                  }
              },
              closeClickCloseDialog: false,
              size: PopupSize.W800H600));
        }

        private void OnPlayButtonClick()
        {
            // Blocks further input while the scene change is under way.
            _globalLock.SetActive(true);
            this.Publish(new ButtonClickEvent());
            this.Publish(new SceneChangeEvent(_roundSummaryManager.GetNextScene()));
        }

        private void OnBackButtonClick()
        {
            this.Publish(new ButtonClickEvent());
            this.Publish(new SceneChangeEvent(SceneName.MainMenu));
        }
    }
}
