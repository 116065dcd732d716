// Stand-in for UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle and Slider as plain
// MonoBehaviours holding their state; nothing is drawn. Click() does what a tap on the control does.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		protected bool CanBeClicked()
		{
			// Unlike Unity, parent CanvasGroups are not consulted here.
			return interactable && enabled && gameObject.activeInHierarchy;
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void Click()
		{
			if (CanBeClicked()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_IsOn = true;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void Click()
		{
			if (CanBeClicked()) isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				// Unity's Slider also rounds here when wholeNumbers is set; this stub has no such
				// option.
				float v = value < minValue ? minValue : value > maxValue ? maxValue : value;
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
