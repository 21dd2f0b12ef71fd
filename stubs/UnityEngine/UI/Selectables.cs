// Stands in for Unity's UI controls (Selectable, Button, Toggle, Slider, InputField, SpriteState): each keeps
// its value and raises its event as Unity does: setting Toggle.isOn, Slider.value or InputField.text raises
// onValueChanged when the value changes; a click (OnPointerClick, as the event system would call it) on an
// active, interactable Button raises onClick and on a Toggle flips isOn. Toggles of one ToggleGroup switch each other off.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }

		// Interactable itself and not blocked by a CanvasGroup above it (up to one that ignores its parents).
		public bool IsInteractable()
		{
			if (!interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (!group.enabled)
					{
						continue;
					}
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						return true;
					}
				}
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData p_eventData)
		{
			if (IsActive() && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool m_isOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public ToggleGroup group { get; set; }

		// In a group, turning one on turns the others off, and the last one on stays on (the event is still raised).
		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				if (m_isOn == value)
				{
					return;
				}
				m_isOn = value;
				if (group != null && IsActive() && (m_isOn || !group.AnyTogglesOn()))
				{
					m_isOn = true;
					group.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(m_isOn);
			}
		}

		public virtual void OnPointerClick(PointerEventData p_eventData)
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	// Its members are the active toggles whose group it is; none may be switched off (allowSwitchOff false).
	public class ToggleGroup : UIBehaviour
	{
		internal void NotifyToggleOn(Toggle p_toggle)
		{
			foreach (Toggle t in Members())
			{
				if (t != p_toggle)
				{
					t.isOn = false;
				}
			}
		}

		internal bool AnyTogglesOn()
		{
			return Members().Exists(t => t.isOn);
		}

		private System.Collections.Generic.List<Toggle> Members()
		{
			System.Collections.Generic.List<Toggle> list = new System.Collections.Generic.List<Toggle>();
			foreach (Component c in Player.s_components)
			{
				Toggle t = c as Toggle;
				if (t != null && t.group == this && t.IsActive())
				{
					list.Add(t);
				}
			}
			return list;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float m_value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;

		// Kept within minValue..maxValue.
		public float value
		{
			get { return m_value; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (m_value == clamped)
				{
					return;
				}
				m_value = clamped;
				onValueChanged.Invoke(m_value);
			}
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string m_text = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		// The older name of the same event.
		public OnChangeEvent onValueChange
		{
			get { return onValueChanged; }
			set { onValueChanged = value; }
		}

		public string text
		{
			get { return m_text; }
			set
			{
				string newText = value ?? "";
				if (m_text == newText)
				{
					return;
				}
				m_text = newText;
				onValueChanged.Invoke(m_text);
			}
		}
	}
}
