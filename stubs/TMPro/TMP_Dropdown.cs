// Stand-in for TextMesh Pro's dropdown (the package is not available here): its options, the index of the chosen one
// (value, kept within the options) and the event when another is chosen; its caption (if it has one) shows the chosen option's text.
// The list that opens to choose from is not here (the start's `choose` picks an option).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public class OptionData
        {
            public string text { get; set; }
        }

        public DropdownEvent onValueChanged = new DropdownEvent();

        [SerializeField] private TMP_Text m_CaptionText = null;

        private readonly List<OptionData> m_liOptions = new List<OptionData>();
        private int m_iValue;

        public List<OptionData> options
        {
            get { return m_liOptions; }
        }

        public int value
        {
            get { return m_iValue; }
            set { SetValue(value, true); }
        }

        public void SetValueWithoutNotify(int _iValue)
        {
            SetValue(_iValue, false);
        }

        public void AddOptions(List<string> _liOptions)
        {
            foreach (string strOption in _liOptions)
            {
                m_liOptions.Add(new OptionData { text = strOption });
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_liOptions.Clear();
            m_iValue = 0;
            RefreshShownValue();
        }

        private void SetValue(int _iValue, bool _bSendCallback)
        {
            if (_iValue == m_iValue || m_liOptions.Count == 0)
            {
                return;
            }
            m_iValue = Mathf.Clamp(_iValue, 0, m_liOptions.Count - 1);
            RefreshShownValue();
            if (_bSendCallback)
            {
                onValueChanged.Invoke(m_iValue);
            }
        }

        private void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_liOptions.Count > 0 ? m_liOptions[Mathf.Clamp(m_iValue, 0, m_liOptions.Count - 1)].text : "";
            }
        }
    }
}
