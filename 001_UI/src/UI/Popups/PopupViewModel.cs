using System;
using System.Collections.Generic;
using Core.Attributes;
using Core.InternalCommunication;
using UnityEngine.SceneManagement;

namespace UI.Popups
{
	/// <summary>
	/// Shows the popups asked for with ShowPopupEvent, one at a time in the order asked, and hands each answer back to
	/// its caller. Shared by every screen (one instance), so a popup asked for while another is open waits for it.
	/// </summary>
	[CoreRegister]
	public class PopupViewModel : LocaleViewModel
	{
		private readonly Queue<ShowPopupEvent> _waiting = new Queue<ShowPopupEvent>();
		private readonly Queue<ShowPopupEvent> _nextScene = new Queue<ShowPopupEvent>();
		private bool _leavingScene;
		private ShowPopupEvent _current;
		private bool _neverShowAgain;

		private string _title { get; set; }
		private string _message { get; set; }
		private string _positiveButtonText { get; set; }
		private string _negativeButtonText { get; set; }
		private bool _negativeButtonVisible { get; set; }
		private bool _cancelButtonVisible { get; set; }
		private bool _neverShowAgainVisible { get; set; }
		private PopupSize _size { get; set; }

		public PopupViewModel(GameTranslator gameTranslator) : base(gameTranslator)
		{
		}

		[CoreRegisterEventHandler(typeof(ShowPopupEvent))]
		private void OnShowPopupEvent(object sender, EventArgs arg)
		{
			if (_leavingScene)
			{
				_nextScene.Enqueue((ShowPopupEvent)arg);
				return;
			}
			_waiting.Enqueue((ShowPopupEvent)arg);
			if (_current == null)
			{
				ShowNext();
			}
		}

		/// <summary>
		/// Once the scene asked to be left (not for a scene loaded over it, nor Back with no scene to go back to), the
		/// popups asked for are meant for the next scene: they wait for its view. This runs before CoreSceneManager's
		/// handler (the later subscriber is called first), so the history is the one the change will walk.
		/// </summary>
		[CoreRegisterEventHandler(typeof(SceneChangeEvent))]
		private void OnSceneChangeEvent(object sender, EventArgs arg)
		{
			var l_event = (SceneChangeEvent)arg;
			_leavingScene = l_event.Mode == LoadSceneMode.Single && (l_event.SceneName != SceneName.Back || CoreSceneManager.HaveScenesHistory);
		}

		/// <summary>
		/// The next scene's view shows the popups asked for while the scene before was being left.
		/// </summary>
		internal void ShowWaiting()
		{
			if (_current == null && _waiting.Count > 0)
			{
				ShowNext();
			}
		}

		/// <summary>
		/// The view reports the "never show again" checkbox here.
		/// </summary>
		internal void SetNeverShowAgain(bool value)
		{
			_neverShowAgain = value;
		}

		private void ShowNext()
		{
			_current = _waiting.Dequeue();
			_neverShowAgain = false;

			bool l_negative = _current.Options == PopupOptions.PositiveNegative || _current.Options == PopupOptions.PositiveNegativeCancel;
			_title = string.IsNullOrEmpty(_current.TitleKey) ? string.Empty : Translate(_current.TitleKey);
			_message = string.IsNullOrEmpty(_current.MessageKey) ? string.Empty : Translate(_current.MessageKey);
			_positiveButtonText = Translate(_current.PositiveButtonKey ?? (l_negative ? "YES" : "OK"));
			_negativeButtonText = Translate(_current.NegativeButtonKey ?? "NO");
			_negativeButtonVisible = l_negative;
			_cancelButtonVisible = _current.Options == PopupOptions.PositiveNegativeCancel || _current.Options == PopupOptions.PositiveCancel;
			_neverShowAgainVisible = _current.ShowNeverShowAgainCheckbox;
			_size = _current.Size;

			if (_current.CloseClickCloseDialog)
			{
				CoreGameEventsManager.Subscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);
			}

			Refresh();
			OnEnableDisable?.Invoke(true);
		}

		/// <summary>
		/// A popup lives in its scene: when the scene's view goes, the popups it showed or had waiting go too, so
		/// the next scene's view starts with only those asked for after the scene asked to be left.
		/// </summary>
		protected override void OnDestroy()
		{
			CoreGameEventsManager.Unsubscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);
			_current = null;
			_waiting.Clear();
			while (_nextScene.Count > 0)
			{
				_waiting.Enqueue(_nextScene.Dequeue());
			}
			_leavingScene = false;
		}

		public override void Refresh()
		{
			base.Refresh();
			FireOnPropertyChanged(() => _title);
			FireOnPropertyChanged(() => _message);
			FireOnPropertyChanged(() => _positiveButtonText);
			FireOnPropertyChanged(() => _negativeButtonText);
			FireOnPropertyChanged(() => _negativeButtonVisible);
			FireOnPropertyChanged(() => _cancelButtonVisible);
			FireOnPropertyChanged(() => _neverShowAgainVisible);
			FireOnPropertyChanged(() => _size);
		}

		private void OnPositiveButtonClick()
		{
			Finalize(PopupResultType.Positive);
		}

		private void OnNegativeButtonClick()
		{
			Finalize(PopupResultType.Negative);
		}

		private void OnCancelButtonClick()
		{
			Finalize(PopupResultType.Cancel);
		}

		/// <summary>
		/// A click beside the popup closes it as Cancel only when the caller allowed it.
		/// </summary>
		private void OnBackgroundClick()
		{
			if (_current != null && _current.CloseClickCloseDialog)
			{
				Finalize(PopupResultType.Cancel);
			}
		}

		private void OnHardwareBackButtonEvent(object sender, EventArgs arg)
		{
			((HardwareBackButtonEvent)arg).Consumed = true;
			Finalize(PopupResultType.Cancel);
		}

		private void Finalize(PopupResultType resultType)
		{
			if (_current == null)
			{
				return;
			}

			CoreGameEventsManager.Unsubscribe<HardwareBackButtonEvent>(OnHardwareBackButtonEvent);

			ShowPopupEvent l_answered = _current;
			_current = null;
			OnEnableDisable?.Invoke(false);
			l_answered.Callback?.Invoke(new PopupResult(resultType, null, _neverShowAgain));

			if (_current == null && _waiting.Count > 0)
			{
				ShowNext();
			}
		}
	}
}
