using UnityEngine;
using UnityEngine.UI;

namespace MVVM.Controls
{
	/// <summary>
	/// A button whose image shows one of two states: the positive or the negative sprite. A click on the button flips the
	/// state with an animated transition; subclasses set the starting state in AfterEnabled (SetValue) and may animate the
	/// sprite swap in SetPositive / SetNegative.
	/// </summary>
	[RequireComponent(typeof(Image))]
	[RequireComponent(typeof(Button))]
	public class ToggleButton : MonoBehaviour
	{
		[SerializeField]
		private Sprite _positiveSprite;

		[SerializeField]
		private Sprite _negativeSprite;

		private Button _button;

		protected Image ToggleImage { get; private set; }

		private bool _value;

		private void Awake()
		{
			ToggleImage = GetComponent<Image>();
			_button = GetComponent<Button>();
			_button.onClick.AddListener(OnClick);
		}

		private void OnEnable()
		{
			AfterEnabled(_positiveSprite, _negativeSprite);
		}

		protected virtual void AfterEnabled(Sprite positive, Sprite negative)
		{
		}

		protected void SetValue(bool value, bool animatedTransition = false)
		{
			_value = value;
			if (value)
			{
				SetPositive(_positiveSprite, animatedTransition);
			}
			else
			{
				SetNegative(_negativeSprite, animatedTransition);
			}
		}

		protected virtual void SetPositive(Sprite positiveSprite, bool animatedTransition)
		{
			ToggleImage.sprite = positiveSprite;
		}

		protected virtual void SetNegative(Sprite negativeSprite, bool animatedTransition)
		{
			ToggleImage.sprite = negativeSprite;
		}

		private void OnClick()
		{
			SetValue(!_value, true);
		}

		protected virtual void OnDestroy()
		{
			if (_button != null)
			{
				_button.onClick.RemoveListener(OnClick);
			}
		}
	}
}
