// Stand-in for UnityEngine.UI's Toggle (Unity is not available here): isOn with onValueChanged, and membership in a
// ToggleGroup as Unity keeps it (registered while enabled, turning on turns the others of the group off).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public void SetIsOnWithoutNotify(bool _bValue)
        {
            Set(_bValue, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        /// <summary>
        /// Leaves the old group; joins the new one while active, turning its other toggles off when on.
        /// </summary>
        private void SetToggleGroup(ToggleGroup _newGroup, bool _bSetMemberValue)
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (_bSetMemberValue)
            {
                m_Group = _newGroup;
            }
            if (_newGroup != null && IsActive())
            {
                _newGroup.RegisterToggle(this);
                if (m_IsOn)
                {
                    _newGroup.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool _bValue, bool _bSendCallback)
        {
            if (m_IsOn == _bValue)
            {
                return;
            }
            m_IsOn = _bValue;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                // A group that may not be switched off keeps its last toggle on.
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, _bSendCallback);
                }
            }
            if (_bSendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }
}
