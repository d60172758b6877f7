/*
 * Runs the in-match pause menu and quick-saves the match. Match events show or hide the pause
 * button. A separate lock flag blocks saving from a ball touch or set win until the next scored
 * point. Pausing sets timeScale to 0, opens the panel and publishes a pause event plus a top-bar
 * reload whose green button resumes; resuming reverses these steps. Panel buttons open stats,
 * substitutions, the effects store, trainer time, a debug panel and a save-and-exit path to the
 * main menu.
 */
using System.Threading.Tasks;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Legacy.TeamsAndContenders.Stats;
using Match.InGameEvents;
using Rules;
using UI;
using UI.Controls;
using static UI.Controls.TopBarViewModel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sounds;
using Match;

namespace Legacy.GameScene
{
    public class PauseManager : Core.CoreBehaviour
    {
        private const string COACH_TIME_NO_AVAILABLE_DIALOG_MSG = "COACH_TIME_NO_AVAILABLE_DIALOG_MSG";

        [SerializeField] private GameObject _pausePanel;

        [SerializeField] private StatsInGameManager _statsInGameManager;

        [SerializeField] private PlayerChangesScript _playerChangesScript;

        [SerializeField] private BreakPopupManager _breakPopupManager;

        [SerializeField] private ChallengeScript _challengeScript;

        [SerializeField] private CoachTimeManager _coachTimeManager;

        [SerializeField] private Button _pauseButton;

        [SerializeField] private Button _effectsButton;

        [SerializeField] private Sprite _soundOnSprite;

        [SerializeField] private Sprite _soundOffSprite;

        [SerializeField] private Sprite _effectOnSprite;

        [SerializeField] private Sprite _effectOffSprite;

        [SerializeField] private EffectsStoreFromMatchHelper _effectsStoreFromMatchHelper;

        [SerializeField] private GameObject _debugPanel;

        [CoreInject] private GameRules _gameRules;

        [CoreInject] private EffectsManager _effectsManager;

        [CoreInject] private GameTranslator _gameTranslator;

        [CoreInject] private ClientNetworkLayer.Types.CoreNetworkClientWorker _networkClientWorker;

        [SerializeField] private Image _soundButton;

        /// <summary>
        /// The icon follows the last stored effect state. The callback registered in Start
        /// refreshes it again.
        /// </summary>
        private void SetEffectButtonIcon()
        {
            _effectsButton.image.sprite = _effectsManager.GetLastEffectState() ? _effectOnSprite : _effectOffSprite;
        }
        [SerializeField] private Button _debugButton;

        private void Start()
        {
            SetEffectButtonIcon();
            SetSoundSprite();
            EffectsStoreFromMatchHelper.AddFinalCallback("PauseManager", SetEffectButtonIcon);
            // Debug builds keep the debug button and panel; all other builds hide both.
            if (Debug.isDebugBuild)
            {
                return;
            }
            _debugButton.gameObject.SetActive(false);
            _debugPanel.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// The pause button is hidden on challenges, set or match end, contender changes,
        /// motivation talks and tutorials. It is shown again on serve preparation, after changing,
        /// when a motivation talk finishes and when a tutorial closes.
        /// </summary>
        [CoreRegisterEventHandler(typeof(GameServingPreparePositionsEvent))]
        private void OnGameServingPreparePositionsEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(true);
        }

        [CoreRegisterEventHandler(typeof(TeamTookChallengeEvent))]
        private void OnTeamTookChallengeEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(false);
        }

        [CoreRegisterEventHandler(typeof(GameTeamScoredSetPreviousEvent))]
        private void OnGameTeamScoredSetPreviousEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(false);
        }

        [CoreRegisterEventHandler(typeof(TeamWonMatchPreviousEvent))]
        private void OnTeamWonMatchPreviousEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(false);
        }

        [CoreRegisterEventHandler(typeof(TeamChangedContenderStartedEvent))]
        private void OnTeamChangedContenderStartedEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(false);
        }

        [CoreRegisterEventHandler(typeof(TeamAfterChangingEvent))]
        private void OnTeamAfterChangingEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(true);
        }

        [CoreRegisterEventHandler(typeof(TeamMotivationTalkStartedEvent))]
        private void OnTeamMotivationTalkStartedEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(false);
        }

        [CoreRegisterEventHandler(typeof(TeamMotivationTalkFinishedEvent))]
        private void OnTeamMotivationTalkFinishedEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(true);
        }

        [CoreRegisterEventHandler(typeof(GameTutorialShownEvent))]
        private void OnGameTutorialShownEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(false);
        }

        [CoreRegisterEventHandler(typeof(GameTutorialClosedEvent))]
        private void OnGameTutorialClosedEvent(object sender, System.EventArgs arg)
        {
            _pauseButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// This is true from a ball touch or set win until the next scored point. While it is true,
        /// QuickSave does nothing and save-and-close exits without saving.
        /// </summary>
        private bool _lockCloseButton;

        [CoreRegisterEventHandler(typeof(TeamScoredSetEvent), false)]
        private void OnTeamScoredSetEvent(object sender, System.EventArgs arg)
        {
            _lockCloseButton = true;
        }

        [CoreRegisterEventHandler(typeof(ContenderTouchBallEvent), false)]
        private void OnContenderTouchBallEvent(object sender, System.EventArgs arg)
        {
            _lockCloseButton = true;
        }

        [CoreRegisterEventHandler(typeof(GameServingOnPositionsEvent), false)]
        private void OnGameServingOnPositionsEvent(object sender, System.EventArgs arg)
        {
            // The game saves only once both teams stand on serve positions.
            if (_gameRules.TeamDown.ServePositions.IsTeamOnServingPositions &&
                _gameRules.TeamUp.ServePositions.IsTeamOnServingPositions)
            {
                QuickSave();
            }
        }

        [CoreRegisterEventHandler(typeof(TeamScoredPointEvent), false)]
        private void OnTeamScoredPointEvent(object sender, System.EventArgs arg)
        {
            // The lock is cleared before saving so that this save is not skipped.
            _lockCloseButton = false;
            QuickSave();
        }

        [CoreRegisterEventHandler(typeof(HardwareBackButtonEvent), false)]
        private void OnHardwareBackButtonEvent(object sender, System.EventArgs arg)
        {
            // The back button closes the pause panel if it is open. Otherwise it pauses only when
            // the pause button is active and enabled.
            if (_pausePanel.activeInHierarchy)
            {
                OnContinueButtonClick();
                return;
            }

            if (_pauseButton.isActiveAndEnabled)
            {
                OnPauseButtonClick();
            }
        }

        private void QuickSave()
        {
            // This runs on a thread-pool task, so the lock and GameLoaded are read when the task
            // runs, not when QuickSave is called.
            Task.Factory.StartNew(async () =>
            {
                if (_lockCloseButton || !_gameRules.GameLoaded)
                {
                    return;
                }
                await Task.Delay(1);
                // The flag is set on the saved value before Save writes it.
                _gameRules.SavedGame.Value.MatchStarted = true;
                _gameRules.SavedGame.Save();
            });
        }

        public void OnPauseButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            // A timeScale of 0 freezes scaled time until OnContinueButtonClick sets it back to 1.
            Time.timeScale = 0;
            Publish(new GamePausedEvent());
            _pausePanel.SetActive(true);
            Publish(new ReloadTopBarEvent(_gameTranslator.Translate("PAUSE_RETURN_TO_MATCH_TITLE"), greenButtonAction: OnContinueButtonClick));
        }

        public void OnContinueButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            _pausePanel.SetActive(false);
            // This also closes the debug panel, because the debug button swaps the pause panel for
            // it.
            _debugPanel?.SetActive(false);
            Publish(new GameResumedEvent());
            Time.timeScale = 1;
        }

        public void OnEffectsButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            Publish(new EffectsStoreFromMatchHelper.LoadEffectsStoreSceneEvent());
        }

        public void OnSoundButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            var soundIsOn = SoundManager.SoundIsOn;
            // The state was read before switching, so soundIsOn holds the old value. Turning sound
            // off stops the music, and turning it on plays match music.
            SoundManager.SwitchSound();
            if (soundIsOn)
            {
                Publish(new SoundManager.StopMusicEvent());
            }
            else
            {
                Publish(new SoundManager.PlayMatchMusicEvent());
            }
            SetSoundSprite();
        }

        private void SetSoundSprite()
        {
            // This reads the static SoundManager flag, so the icon always reflects the global
            // sound state.
            var soundIsOn = SoundManager.SoundIsOn;
            _soundButton.sprite = soundIsOn ? _soundOnSprite : _soundOffSprite;
        }

        public void OnStatsButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            _statsInGameManager.Show();
        }

        public void OnTrainerTimeBtnClick()
        {
            // With no coach times left for the down team, the click only publishes a click sound.
            // Otherwise it requests trainer time and resumes the game.
            if (_gameRules.CoachTimeController.CoachTimeInfo.TeamDownCoachTimesLeft == 0)
            {
                Publish(new Sounds.ButtonClickEvent(true));
            }
            else
            {
                Publish(new PlayerRequestTrainerTimeEvent());
                OnContinueButtonClick();
            }
        }

        public void OnDebugButtonClick()
        {
            // The debug button toggles. If the debug panel is open it resumes the game; otherwise
            // it swaps the pause panel for the debug panel and leaves timeScale at 0.
            if (_debugPanel?.activeInHierarchy ?? false)
            {
                OnContinueButtonClick();
            }
            else
            {
                _pausePanel.SetActive(false);
                _debugPanel?.SetActive(true);
            }
        }

        public void OnPlayerChangeButtonClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            _playerChangesScript.Show();
        }

        public void OnSaveAndCloseBtnClick()
        {
            Publish(new Sounds.ButtonClickEvent(true));
            // In multiplayer the network client is closed on a background task that is not
            // awaited, so leaving the scene does not wait for it.
            if (_gameRules.IsMultiplayer)
            {
                Task.Run(() =>
                {
                    _networkClientWorker?.Close();
                })
                    .ConfigureAwait(true);
            }
            void GoToMainMenu()
            {
                // timeScale is reset to 1 because pausing set it to 0.
                Time.timeScale = 1;
                Publish<SceneChangeEvent>(new SceneChangeEvent(SceneName.MainMenu));
                Publish(new Sounds.SoundManager.PlayMusicEvent());
            }
            // While the lock is set, the player leaves without saving. Otherwise the game saves
            // only in the serving or playing states.
            if (_lockCloseButton)
            {
                GoToMainMenu();
                return;
            }
            switch (_gameRules.GameState)
            {
                case GameState.Serving_TeamDown:
                case GameState.Serving_TeamUp:
                case GameState.Playing:
                    QuickSave();
                    break;
            }
            GoToMainMenu();
        }
    }


    /// <summary>
    /// Pause request state marked with CoreRegister. It has only public fields and no logic, so any
    /// holder can change them directly.
    /// </summary>
    [Core.Attributes.CoreRegister]
    public class PauseRequestHolder
    {
        public bool IsMyRequest;
        public bool PauseRequested;
        public bool PauseActive;
        public int RemainingPauseTime;
        public int PauseId;
    }
}
