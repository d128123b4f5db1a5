// Stand-in for the Unity engine (UnityEngine.UI): the uGUI components the game uses. There is no layout or drawing:
// they keep their values, and Button, Toggle and Slider raise their events as the EventSystem does on a click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool IsInteractable() { return m_Interactable && isActiveAndEnabled; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>
		/// The click runs for any pointer button in this stub, since eventData is never read,
		/// unlike Unity, where only the left button presses a Button.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable()) m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleGroup group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && group != null) group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}

		public void SetIsOnWithoutNotify(bool value) { m_IsOn = value; }

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!IsInteractable()) return;
			if (isOn && group != null && !group.allowSwitchOff) return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in Object.FindObjectsOfType<Toggle>())
				if (t != toggle && t.group == this) t.isOn = false;
		}

		public void SetAllTogglesOff(bool sendCallback = true)
		{
			foreach (Toggle t in Object.FindObjectsOfType<Toggle>())
			{
				if (t.group != this) continue;
				if (sendCallback) t.isOn = false;
				else t.SetIsOnWithoutNotify(false);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		/// <summary>
		/// Changing minValue or maxValue here leaves the stored value as it was, unlike Unity,
		/// whose bound properties clamp the value again when a bound changes.
		/// </summary>
		public float minValue = 0f, maxValue = 1f;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public bool horizontal = true;
	}
}

namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
