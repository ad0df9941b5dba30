// Stand-in for UnityEngine.UI's ToggleGroup (Unity is not available here): the enabled toggles that name it as their
// group, of which at most one is on (and, unless switching off is allowed, exactly one).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        protected List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        protected override void OnEnable()
        {
            EnsureValidState();
            base.OnEnable();
        }

        /// <summary>
        /// Turns every other toggle of the group off.
        /// </summary>
        public void NotifyToggleOn(Toggle _toggle, bool _bSendCallback = true)
        {
            foreach (Toggle toggle in m_Toggles.ToArray())
            {
                if (toggle == _toggle)
                {
                    continue;
                }
                if (_bSendCallback)
                {
                    toggle.isOn = false;
                }
                else
                {
                    toggle.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void RegisterToggle(Toggle _toggle)
        {
            if (!m_Toggles.Contains(_toggle))
            {
                m_Toggles.Add(_toggle);
            }
        }

        public void UnregisterToggle(Toggle _toggle)
        {
            m_Toggles.Remove(_toggle);
        }

        /// <summary>
        /// Turns the first toggle on if none is and switching off is not allowed; keeps only the first of several on.
        /// </summary>
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }
            List<Toggle> liActive = new List<Toggle>(ActiveToggles());
            for (int i = 1; i < liActive.Count; i++)
            {
                liActive[i].isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(_toggle => _toggle.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.FindAll(_toggle => _toggle.isOn);
        }
    }
}
