// Stand-in for the engine's UI controls (Selectable, Button, Slider, InputField): values and events, no input handling.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Keeps control values and raises their events straight from setters.
	/// </summary>
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Graphic targetGraphic;
		/// <summary>
		/// Unity also requires every parent CanvasGroup to allow interaction; this stub checks only
		/// the flag.
		/// </summary>
		public virtual bool IsInteractable() { return m_Interactable; }
		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// Any pointer button clicks here, where Unity ignores all but the left button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] private float m_Value;
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
		/// <summary>Setting clamps to [minValue, maxValue] (rounded with wholeNumbers) and raises onValueChanged if it changed.</summary>
		public float value { get { return m_Value; } set { Set(value, true); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		public void SetValueWithoutNotify(float input) { Set(input, false); }
		private void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		[SerializeField] private string m_Text = string.Empty;
		public int characterLimit;
		public bool isFocused { get; private set; }
		/// <summary>Setting cuts to characterLimit and raises onValueChanged if it changed.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? string.Empty;
				if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
				if (m_Text == value) return;
				m_Text = value;
				onValueChanged.Invoke(value);
			}
		}
		/// <summary>
		/// Focuses at once; Unity waits for its next update and skips inactive or non-interactable
		/// fields.
		/// </summary>
		public void ActivateInputField() { isFocused = true; }
		/// <summary>Ends an edit begun by ActivateInputField, raising onEndEdit as the engine does.</summary>
		public void DeactivateInputField()
		{
			if (!isFocused) return;
			isFocused = false;
			onEndEdit.Invoke(m_Text);
		}
	}
}
