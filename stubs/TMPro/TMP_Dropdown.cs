// Stand-in for TextMesh Pro's dropdown (the package is not available here): its options and the chosen one (value),
// whose text its caption shows; setting the value sends onValueChanged. The list it opens is not modelled: the start's
// `choose` sets the value as picking an option would.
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
        public class OptionData
        {
            public string text;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;

        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>
        /// There is no setter here; TextMesh Pro's options list can also be assigned.
        /// </summary>
        public List<OptionData> options
        {
            get { return m_Options; }
        }

        public int value
        {
            get { return m_Value; }
            set { SetValue(value, true); }
        }

        public void SetValueWithoutNotify(int _iInput)
        {
            SetValue(_iInput, false);
        }

        public void AddOptions(List<string> _liOptions)
        {
            foreach (string strOption in _liOptions)
            {
                m_Options.Add(new OptionData { text = strOption });
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : "";
            }
        }

        private void SetValue(int _iValue, bool _bSendCallback)
        {
            if (_iValue == m_Value || m_Options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(_iValue, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (_bSendCallback)
            {
                onValueChanged.Invoke(m_Value);
            }
        }
    }
}
