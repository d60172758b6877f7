using System;
using Core.InternalCommunication;

namespace UI.Popups
{
	/// <summary>
	/// Asks the popup (PopupViewModel) to show a message with the buttons of Options; the answer comes back through
	/// Callback as a PopupResult. Title, message and button texts are translation keys (a text that is no key is shown as
	/// given). Without button texts the buttons read OK (Positive) or YES / NO, and CANCEL. With CloseClickCloseDialog the
	/// background and the hardware back button close the popup as Cancel.
	/// </summary>
	public class ShowPopupEvent : CoreGameEvent
	{
		public PopupOptions Options { get; }
		public string TitleKey { get; }
		public string MessageKey { get; }
		public string PositiveButtonKey { get; }
		public string NegativeButtonKey { get; }
		public Action<PopupResult> Callback { get; }
		public bool CloseClickCloseDialog { get; }
		public PopupSize Size { get; }

		/// <summary>
		/// Shows a "never show again" checkbox; its state comes back in PopupResult.NeverShowAgain.
		/// </summary>
		public bool ShowNeverShowAgainCheckbox { get; set; }

		public ShowPopupEvent(PopupOptions opstions, string titleKey = null, string messageKey = null,
			Action<PopupResult> buttonPressCallBack = null, bool closeClickCloseDialog = true, PopupSize size = PopupSize.W800H600)
			: this(opstions, titleKey, messageKey, null, null, buttonPressCallBack, closeClickCloseDialog, size)
		{
		}

		/// <summary>
		/// One-button popup with its own button text.
		/// </summary>
		public ShowPopupEvent(PopupOptions opstions, string titleKey, string messageKey, string positiveButtonKey,
			Action<PopupResult> buttonPressCallBack)
			: this(opstions, titleKey, messageKey, positiveButtonKey, null, buttonPressCallBack, true, PopupSize.W800H600)
		{
		}

		/// <summary>
		/// Two-button popup with its own button texts; here the button texts come before the message.
		/// </summary>
		public ShowPopupEvent(PopupOptions opstions, string titleKey, string positiveButtonKey, string negativeButtonKey,
			string messageKey, Action<PopupResult> buttonPressCallBack)
			: this(opstions, titleKey, messageKey, positiveButtonKey, negativeButtonKey, buttonPressCallBack, true, PopupSize.W800H600)
		{
		}

		public ShowPopupEvent(PopupOptions opstions, string titleKey, string messageKey, string positiveButtonKey,
			string negativeButtonKey, Action<PopupResult> buttonPressCallBack, bool closeClickCloseDialog, PopupSize size)
		{
			Options = opstions;
			TitleKey = titleKey;
			MessageKey = messageKey;
			PositiveButtonKey = positiveButtonKey;
			NegativeButtonKey = negativeButtonKey;
			Callback = buttonPressCallBack;
			CloseClickCloseDialog = closeClickCloseDialog;
			Size = size;
		}
	}
}
