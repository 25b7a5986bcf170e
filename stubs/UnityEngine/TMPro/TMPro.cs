// Stand-in for TextMeshPro (TMPro): TMP_Text and its two kinds, TMP_InputField, TMP_Dropdown. Text state and events only.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";
        public string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        /// <summary>Raised when editing ends (the host types: sets text, then invokes it).</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();
        public bool IsExpanded { get; private set; }

        /// <summary>Setting the value clamps it to the options, refreshes the caption and fires onValueChanged;
        /// an unchanged value or an empty list does nothing, as in TMP.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }

        public void AddOptions(List<string> newOptions) { foreach (var s in newOptions) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

        /// <summary>A click opens the list (the host then sets value, and Hide closes it).</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) IsExpanded = true; }
        public void Hide() => IsExpanded = false;
    }
}
