using MVVM;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
	/// <summary>
	/// The popup panel of PopupViewModel: title, message, up to three buttons, the "never show again" checkbox and a
	/// background button. It starts hidden; the view model shows it for each popup and hides it after the answer.
	/// </summary>
	public class PopupView : View<PopupViewModel>
	{
		[SerializeField]
		private RectTransform _panel;

		[SerializeField]
		[TextBind]
		private Text _title;

		[SerializeField]
		[TextBind]
		private Text _message;

		[SerializeField]
		[ButtonBind("OnPositiveButtonClick")]
		private Button _positiveButton;

		[SerializeField]
		[ButtonBind("OnNegativeButtonClick")]
		private Button _negativeButton;

		[SerializeField]
		[ButtonBind("OnCancelButtonClick")]
		private Button _cancelButton;

		[SerializeField]
		[ButtonBind("OnBackgroundClick")]
		private Button _backgroundButton;

		[SerializeField]
		[TextBind]
		private Text _positiveButtonText;

		[SerializeField]
		[TextBind]
		private Text _negativeButtonText;

		[SerializeField]
		private Toggle _neverShowAgainToggle;

		[PropertyBind]
		private bool _negativeButtonVisible
		{
			get { return false; }
			set { _negativeButton.gameObject.SetActive(value); }
		}

		[PropertyBind]
		private bool _cancelButtonVisible
		{
			get { return false; }
			set { _cancelButton.gameObject.SetActive(value); }
		}

		[PropertyBind]
		private bool _neverShowAgainVisible
		{
			get { return false; }
			set
			{
				_neverShowAgainToggle.isOn = false;
				_neverShowAgainToggle.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// The size's name gives the panel's width and height in pixels (W800H600 is 800 x 600).
		/// </summary>
		[PropertyBind]
		private PopupSize _size
		{
			get { return PopupSize.W800H600; }
			set
			{
				string l_name = value.ToString();
				int l_height = l_name.IndexOf('H');
				_panel.sizeDelta = new Vector2(float.Parse(l_name.Substring(1, l_height - 1)), float.Parse(l_name.Substring(l_height + 1)));
			}
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			_neverShowAgainToggle.onValueChanged.AddListener(ViewModel.SetNeverShowAgain);
			gameObject.SetActive(false);
			ViewModel.ShowWaiting();
		}
	}
}
