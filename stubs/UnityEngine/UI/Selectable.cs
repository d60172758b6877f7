// Stands in for the Unity engine (UnityEngine.UI package): Selectable, Button, Toggle, ToggleGroup, Slider and
// InputField. They keep their state and raise their events when a value changes or a pointer event arrives.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		bool m_Interactable = true;
		[SerializeField]
		Graphic m_TargetGraphic;

		bool m_PointerDown;
		bool m_PointerInside;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

		// Interactable unless a CanvasGroup above it forbids it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			foreach (CanvasGroup l_group in GetComponentsInParent<CanvasGroup>())
				if (l_group.enabled && !l_group.interactable)
					return false;
			return true;
		}

		protected bool IsPressed() { return IsActive() && m_PointerDown && m_PointerInside; }

		/// <summary>
		/// Empty here; in Unity it makes this the EventSystem's selected object.
		/// </summary>
		public virtual void Select() { }

		public virtual void OnPointerDown(PointerEventData eventData) { m_PointerDown = true; }
		public virtual void OnPointerUp(PointerEventData eventData) { m_PointerDown = false; }
		public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; }
		public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(m_IsOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	// Only required beside the game's accordion; no scene assigns toggles to it.
	public class ToggleGroup : UIBehaviour
	{
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		// Between 0 and 1, the default range.
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float l_new = Mathf.Clamp01(value);
				if (m_Value == l_new)
					return;
				m_Value = l_new;
				onValueChanged.Invoke(l_new);
			}
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		string m_Text = "";
		[SerializeField]
		SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField]
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		bool m_Focused;

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isFocused { get { return m_Focused; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				string l_new = value ?? "";
				if (m_Text == l_new)
					return;
				m_Text = l_new;
				m_OnValueChanged.Invoke(l_new);
			}
		}

		// Selecting the field starts editing.
		public override void Select() { m_Focused = true; }

		// Ends editing: the field loses focus and onEndEdit receives the text.
		public void DeactivateInputField()
		{
			if (!m_Focused)
				return;
			m_Focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}
	}
}
