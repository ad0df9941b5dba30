// Stand-ins for UnityEngine.UI's Selectable and Toggle (Unity is not available here): isOn with onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool _bValue)
        {
            Set(_bValue, false);
        }

        private void Set(bool _bValue, bool _bSendCallback)
        {
            if (m_IsOn == _bValue)
            {
                return;
            }
            m_IsOn = _bValue;
            if (_bSendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }
}
