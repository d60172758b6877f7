// Stands in for the Unity engine (UnityEngine.UI package): Selectable, Button, Toggle, ToggleGroup, Slider and
// InputField. They keep their state and raise their events when a value changes or a pointer event arrives.
using System;
using System.Collections.Generic;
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
			for (Transform l_t = transform; l_t != null; l_t = l_t.parent)
			{
				CanvasGroup l_group = l_t.GetComponent<CanvasGroup>();
				if (l_group != null && l_group.enabled)
				{
					if (!l_group.interactable)
						return false;
					if (l_group.ignoreParentGroups)
						break;
				}
			}
			return true;
		}

		protected bool IsPressed() { return IsActive() && m_PointerDown && m_PointerInside; }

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
		[SerializeField]
		ToggleGroup m_Group;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				m_Group?.UnregisterToggle(this);
				m_Group = value;
				m_Group?.RegisterToggle(this);
				if (m_IsOn && m_Group != null)
					m_Group.NotifyToggleOn(this);
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		void Set(bool value, bool notify)
		{
			if (m_IsOn == value)
				return;
			if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.IsOnlyOn(this))
				return;
			m_IsOn = value;
			if (m_IsOn && m_Group != null)
				m_Group.NotifyToggleOn(this, notify);
			if (notify)
				onValueChanged.Invoke(m_IsOn);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_Group?.RegisterToggle(this);
		}

		protected override void OnDisable()
		{
			m_Group?.UnregisterToggle(this);
			base.OnDisable();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField]
		bool m_AllowSwitchOff;

		readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (Toggle l_other in m_Toggles.ToArray())
			{
				if (l_other == toggle)
					continue;
				if (sendCallback)
					l_other.isOn = false;
				else
					l_other.SetIsOnWithoutNotify(false);
			}
		}

		internal bool IsOnlyOn(Toggle toggle)
		{
			foreach (Toggle l_t in m_Toggles)
				if (l_t != toggle && l_t.isOn)
					return false;
			return m_Toggles.Contains(toggle);
		}

		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }

		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => t.isOn); }

		public void SetAllTogglesOff()
		{
			bool l_old = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle l_t in m_Toggles.ToArray())
				l_t.isOn = false;
			m_AllowSwitchOff = l_old;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		float m_MinValue;
		[SerializeField]
		float m_MaxValue = 1f;
		[SerializeField]
		bool m_WholeNumbers;
		[SerializeField]
		float m_Value;
		[SerializeField]
		SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }

		public virtual float value
		{
			get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
			set { Set(value, true); }
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}

		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		void Set(float input, bool sendCallback)
		{
			float l_new = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers)
				l_new = Mathf.Round(l_new);
			if (m_Value == l_new)
				return;
			m_Value = l_new;
			if (sendCallback)
				m_OnValueChanged.Invoke(l_new);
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
		int m_CharacterLimit;
		[SerializeField]
		Text m_TextComponent;
		[SerializeField]
		Graphic m_Placeholder;
		[SerializeField]
		SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField]
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		bool m_Focused;

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = value; } }
		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
		public bool isFocused { get { return m_Focused; } }

		public string text
		{
			get { return m_Text; }
			set { SetText(value, true); }
		}

		public void SetTextWithoutNotify(string input) { SetText(input, false); }

		void SetText(string value, bool sendCallback)
		{
			string l_new = value ?? "";
			if (m_CharacterLimit > 0 && l_new.Length > m_CharacterLimit)
				l_new = l_new.Substring(0, m_CharacterLimit);
			if (m_Text == l_new)
				return;
			m_Text = l_new;
			if (m_TextComponent != null)
				m_TextComponent.text = l_new;
			if (sendCallback)
				m_OnValueChanged.Invoke(l_new);
		}

		public override void Select() { ActivateInputField(); }

		public void ActivateInputField() { m_Focused = true; }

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
