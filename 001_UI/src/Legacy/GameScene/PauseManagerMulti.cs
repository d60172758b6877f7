/*
 * Runs the multiplayer pause flow of a match. The pause button sends a pause request to the server
 * over TCP. While the shared PauseRequestHolder reports PauseRequested, Update waits for a serving
 * state and then sends a ready confirmation. A PauseStartedRequestEvent opens the own or the other
 * player's panel, freezes time and starts a 30-second countdown, and a FinishPauseRequestEvent
 * undoes all of that. Match events show or hide the pause button and set a lock flag that decides
 * whether quick saves and save-and-close write the game.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using Autofac;
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Requests.Handlers;
using ClientNetworkLayer.Types;
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Legacy.TeamsAndContenders.Stats;
using Match;
using Match.InGameEvents;
using Rules;
using Saveable;
using Sounds;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using VolleyballChampionshipsMultiCommonTypes;



namespace Legacy.GameScene
{
	public class PauseManagerMulti : CoreBehaviour
	{
		[SerializeField] private GameObject _pausePanel;
		[SerializeField] private GameObject _otherPlayerPausePanel;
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
		[SerializeField] private GameObject _pauseRequestedIndicator;
		[SerializeField] private GameObject _debugButton;
		[SerializeField] private EffectsStoreFromMatchHelper _effectsStoreFromMatchHelper;

		[SerializeField] private Text _myPauseContinueButtonText;
		[SerializeField] private Text _otherPlayerPauseContinueButtonText;
		[SerializeField] private Button _otherPlayerPauseContinueButton;

		[CoreInject] GameRules _gameRules;
		[CoreInject] EffectsManager _effectsManager;
		[CoreInject] UI.GameTranslator _gameTranslator;
		[CoreInject] private CoreNetworkClientWorker _networkClientWorker;
		[CoreInject] private PauseRequestHolder _pauseRequestHolder;
		[CoreInject] private OutgoingClientRequestsQueue _outgoingClientRequestsQueue;

		[SerializeField] private Image _soundButton;
		private const string COACH_TIME_NO_AVAILABLE_DIALOG_MSG = "COACH_TIME_NO_AVAILABLE_DIALOG_MSG";
		private const string PAUSE_CONTINUE_MATCH = "PAUSE_CONTINUE_MATCH";
		/// <summary>
		/// Set when a set is scored or a contender touches the ball, and cleared on every scored
		/// point. While it is true, QuickSave writes nothing and save-and-close leaves without
		/// saving.
		/// </summary>
		bool _lockCloseButton = false;
		string _translatedContinueText;
		/// <summary>
		/// Keeps the running countdown so that a new pause stops the previous one first; otherwise
		/// two coroutines would each take a second off RemainingPauseTime per tick.
		/// </summary>
		Coroutine _decreasePauseTimeCoroutine;

		void SetEffectButtonIcon()
		{
			_effectsButton.image.sprite = _effectsManager.GetLastEffectState() ? _effectOnSprite : _effectOffSprite;
		}

		void Start()
		{
			SetEffectButtonIcon();
			// Registers the icon refresh under the key "PauseManager", so the helper can update
			// the effects icon later, not only at Start.
			EffectsStoreFromMatchHelper.AddFinalCallback("PauseManager", SetEffectButtonIcon);
			// Translated once and cached, because RefreshTimeLabels uses it every second during a
			// pause.
			_translatedContinueText = _gameTranslator.Translate(PAUSE_CONTINUE_MATCH);
		}

		/// <summary>
		/// Waits with WaitForSecondsRealtime because the pause sets Time.timeScale to 0, which
		/// would stall scaled waits. Labels refresh before the first wait, so 30 shows at once;
		/// after 30 ticks the value reaches 0 and the loop ends.
		/// </summary>
		IEnumerator DecreasePauseTime()
		{
			RefreshTimeLabels();
			while (_pauseRequestHolder.RemainingPauseTime > 0)
			{
				yield return new WaitForSecondsRealtime(1);
				_pauseRequestHolder.RemainingPauseTime -= 1;
				RefreshTimeLabels();
			}
		}

		void RefreshTimeLabels()
		{
			// With 12 seconds left the own button reads "12s" plus a line break and the continue
			// text, while the other player's button shows only "12s". At 0 both show just the
			// continue text.
			_myPauseContinueButtonText.text = _pauseRequestHolder.RemainingPauseTime > 0 ? _pauseRequestHolder.RemainingPauseTime + "s\n" + _translatedContinueText : _translatedContinueText;
			_otherPlayerPauseContinueButtonText.text = _pauseRequestHolder.RemainingPauseTime > 0 ? _pauseRequestHolder.RemainingPauseTime + "s" : _translatedContinueText;
			// The other player's continue button becomes clickable only once the countdown has run
			// out.
			_otherPlayerPauseContinueButton.interactable = _pauseRequestHolder.RemainingPauseTime < 1;
		}

		void Update()
		{
			// Polled every frame, so a pending request is confirmed on the first frame the game is
			// in a serving state.
			if (_pauseRequestHolder.PauseRequested)
			{
				if (!_pauseRequestedIndicator.gameObject.activeInHierarchy)
				{
					_pauseRequestedIndicator.gameObject.SetActive(true);
				}

				GameState gameState = _gameRules.GameState;
				// Despite its name, this checks only that a team is serving, so a requested pause
				// waits for the next serve.
				bool bothTeamsReady = gameState == GameState.Serving_TeamDown || gameState == GameState.Serving_TeamUp;

				if (bothTeamsReady)
				{
					OnReadyToPause();
				}
			}
		}

		private void OnReadyToPause()
		{
			// Cleared before the request is queued so that Update does not send another
			// confirmation on the next frame.
			_pauseRequestHolder.PauseRequested = false;
			NetworkRequest networkRequest = new NetworkRequest((byte) NetworkRequestId.PauseReadyConfirmation,
				ZeroFormatterSerializer.Serialize(new PauseReadyConfirmationRequest(_pauseRequestHolder.PauseId)));
			_outgoingClientRequestsQueue.EnqueueTcp(networkRequest);
		}

		/// <summary>
		/// This handler and the ones that follow show the pause button when serving positions are
		/// prepared, a change ends, a motivation talk finishes or a tutorial closes. They hide it
		/// during a challenge, at set or match end, while a substitution starts, during a talk, or
		/// while a tutorial is shown.
		/// </summary>
		[CoreRegisterEventHandler(typeof(GameServingPreparePositionsEvent))]
		void OnGameServingPreparePositionsEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(true);
		}

		[CoreRegisterEventHandler(typeof(TeamTookChallengeEvent))]
		void OnTeamTookChallengeEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(false);
		}

		[CoreRegisterEventHandler(typeof(GameTeamScoredSetPreviousEvent))]
		void OnGameTeamScoredSetPreviousEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(false);
		}

		[CoreRegisterEventHandler(typeof(TeamWonMatchPreviousEvent))]
		void OnTeamWonMatchPreviousEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(false);
		}

		[CoreRegisterEventHandler(typeof(TeamChangedContenderStartedEvent))]
		void OnTeamChangedContenderStartedEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(false);
		}

		[CoreRegisterEventHandler(typeof(TeamAfterChangingEvent))]
		void OnTeamAfterChangingEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(true);
		}

		[CoreRegisterEventHandler(typeof(TeamMotivationTalkStartedEvent))]
		void OnTeamMotivationTalkStartedEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(false);
		}

		[CoreRegisterEventHandler(typeof(TeamMotivationTalkFinishedEvent))]
		void OnTeamMotivationTalkFinishedEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(true);
		}

		[CoreRegisterEventHandler(typeof(GameTutorialShownEvent))]
		void OnGameTutorialShownEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(false);
		}

		[CoreRegisterEventHandler(typeof(GameTutorialClosedEvent))]
		void OnGameTutorialClosedEvent(object sender, EventArgs arg)
		{
			_pauseButton.gameObject.SetActive(true);
		}

		[CoreRegisterEventHandler(typeof(TeamScoredSetEvent))]
		void OnTeamScoredSetEvent(object sender, EventArgs arg)
		{
			_lockCloseButton = true;
		}

		[CoreRegisterEventHandler(typeof(ContenderTouchBallEvent))]
		void OnContenderTouchBallEvent(object sender, EventArgs arg)
		{
			_lockCloseButton = true;
		}

		[CoreRegisterEventHandler(typeof(GameServingOnPositionsEvent))]
		void OnGameServingOnPositionsEvent(object sender, EventArgs arg)
		{
			// Saves only once both teams stand on their serving positions.
			if (_gameRules.TeamDown.ServePositions.IsTeamOnServingPositions &&
				_gameRules.TeamUp.ServePositions.IsTeamOnServingPositions)
				QuickSave();
		}

		[CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
		void OnTeamScoredPointEvent(object sender, EventArgs arg)
		{
			// Cleared before QuickSave so this point's save is not skipped by the lock.
			_lockCloseButton = false;
			QuickSave();
		}

		[CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
		void OnHardwareBackButtonEvent(object sender, EventArgs arg)
		{
			// Back toggles on the own pause panel only: it asks to resume if that panel is open,
			// and otherwise sends a new pause request.
			if (_pausePanel.activeInHierarchy)
				ContinueButtonClick();
			else
				OnPauseButtonClick();
		}

		void QuickSave()
		{
			async Task _QuickSave()
			{
				// Checked inside the task when it runs, not when QuickSave is called.
				if (_lockCloseButton || !_gameRules.GameLoaded)
					return;

				await Task.Delay(1);
				_gameRules.SavedGame.Value.MatchStarted = true;
				_gameRules.SavedGame.Save();
			}

			// StartNew with an async delegate returns a nested task that nothing awaits, so
			// QuickSave returns at once and an exception thrown by Save is not seen here.
			Task.Factory.StartNew(_QuickSave);
		}

		public void OnPauseButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			// Stays disabled until OnContinue re-enables it, so repeated clicks cannot queue
			// several pause requests.
			_pauseButton.interactable = false;
			NetworkRequest networkRequest = new NetworkRequest((byte) NetworkRequestId.Pause,
				ZeroFormatterSerializer.Serialize(new PauseRequest(true, 0, -1)));
			_outgoingClientRequestsQueue.EnqueueTcp(networkRequest);
		}

		/// <summary>
		/// Identical to OnOtherPlayerPause except for which panel it opens; keep both in step when
		/// changing one.
		/// </summary>
		void OnPause()
		{
			_pauseButton.interactable = false;
			_pauseRequestHolder.PauseActive = true;
			_pauseRequestHolder.PauseRequested = false;
			_pauseRequestedIndicator.gameObject.SetActive(false);
			_pauseRequestHolder.RemainingPauseTime = 30;
			if (_decreasePauseTimeCoroutine != null)
				StopCoroutine(_decreasePauseTimeCoroutine);
			_decreasePauseTimeCoroutine = StartCoroutine(DecreasePauseTime());
			// The countdown keeps running at timeScale 0 only because it waits in real time.
			Time.timeScale = 0f;
			Publish(new GamePausedEvent());
			_pausePanel.SetActive(true);
		}

		void OnOtherPlayerPause()
		{
			_pauseButton.interactable = false;
			_pauseRequestHolder.PauseActive = true;
			_pauseRequestHolder.PauseRequested = false;
			_pauseRequestedIndicator.gameObject.SetActive(false);
			_pauseRequestHolder.RemainingPauseTime = 30;
			if (_decreasePauseTimeCoroutine != null)
				StopCoroutine(_decreasePauseTimeCoroutine);
			_decreasePauseTimeCoroutine = StartCoroutine(DecreasePauseTime());
			Time.timeScale = 0f;
			Publish(new GamePausedEvent());
			_otherPlayerPausePanel.SetActive(true);
		}

		[CoreRegisterEventHandler(typeof(FinishPauseRequestEvent))]
		void OnFinishPauseRequestEvent(object sender, EventArgs arg)
		{
			OnContinue();
		}

		[CoreRegisterEventHandler(typeof(PauseStartedRequestEvent))]
		void OnPauseStartedRequestEvent(object sender, EventArgs arg)
		{
			// Was request sent by me or by another player?
			if (_pauseRequestHolder.IsMyRequest)
			{
				OnPause();
			}
			else
			{
				OnOtherPlayerPause();
			}
		}

		public void ContinueButtonClick()
		{
			NetworkRequest networkRequest = new NetworkRequest((byte) NetworkRequestId.Pause,
				ZeroFormatterSerializer.Serialize(new PauseRequest(false, 0, _pauseRequestHolder.PauseId)));
			_outgoingClientRequestsQueue.EnqueueTcp(networkRequest);
		}

		void OnContinue()
		{
			_pauseButton.interactable = true;
			_pauseRequestHolder.PauseActive = false;
			_pauseRequestHolder.PauseRequested = false;
			Publish(new ButtonClickEvent(true));
			_pausePanel.SetActive(false);
			_otherPlayerPausePanel.SetActive(false);
			Publish(new GameResumedEvent());
			Time.timeScale = 1f;
		}

		public void OnEffectsButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			Publish(new EffectsStoreFromMatchHelper.LoadEffectsStoreSceneEvent());
		}

		public void OnSoundButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			// Read before switching, so a sound that was on leads to StopMusicEvent and one that
			// was off leads to PlayMatchMusicEvent.
			bool isSoundPlaying = SoundManager.SoundIsOn;
			SoundManager.SwitchSound();
			if (isSoundPlaying)
			{
				Publish(new SoundManager.StopMusicEvent());
			}
			else
			{
				Publish(new SoundManager.PlayMatchMusicEvent());
			}
			SetSoundSprite();
		}

		void SetSoundSprite()
		{
			bool isSoundPlaying = SoundManager.SoundIsOn;
			_soundButton.sprite = isSoundPlaying ? _soundOnSprite : _soundOffSprite;
		}

		public void OnStatsButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			_statsInGameManager.Show();
		}

		public void OnTrainerTimeBtnClick()
		{
			// With no coach times left for TeamDown, the click gives only its click feedback and
			// the pause stays open. Otherwise trainer time is requested and a continue request
			// ends the pause.
			if (_gameRules.CoachTimeController.CoachTimeInfo.TeamDownCoachTimesLeft == 0)
			{
				Publish(new ButtonClickEvent(true));
				return;
			}

			Publish(new PlayerRequestTrainerTimeEvent());
			ContinueButtonClick();
		}

		public void OnPlayerChangeButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			_playerChangesScript.Show();
		}

		public void OnSaveAndCloseBtnClick()
		{
			Publish(new ButtonClickEvent(true));

			_pauseRequestHolder.PauseActive = false;
			if (_gameRules.IsMultiplayer)
			{
				_otherPlayerPauseContinueButton.interactable = false;

				// The close runs in the background and is not awaited, so the scene change below
				// proceeds immediately.
				Task.Run(() => { _networkClientWorker?.Close(); })
					.ConfigureAwait(true); // This is to not wait until the connection is properly closed.
			}

			void GoToMainMenu()
			{
				// Restored because a pause left timeScale at 0, and timeScale is global, so the
				// main menu would otherwise run frozen.
				Time.timeScale = 1f;
				Publish(new SceneChangeEvent(SceneName.MainMenu, null, null, LoadSceneMode.Single, false, false));
				Publish(new SoundManager.PlayMusicEvent());
			}

			// A locked state means mid-rally or just after a set, so the match is left without a
			// save.
			if (_lockCloseButton)
			{
				GoToMainMenu();
				return;
			}

			GameState gameState = _gameRules.GameState;
			// Saves only in serving or playing states; QuickSave still checks the lock and
			// GameLoaded itself.
			if (gameState == GameState.Serving_TeamDown || gameState == GameState.Serving_TeamUp ||
				gameState == GameState.Playing)
				QuickSave();

			GoToMainMenu();
		}
	}
}
