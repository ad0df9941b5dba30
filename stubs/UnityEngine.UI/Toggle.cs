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

        /// <summary>
        /// Interactable itself and in every CanvasGroup above it.
        /// </summary>
        public virtual bool IsInteractable()
        {
            foreach (CanvasGroup group in GetComponentsInParents<CanvasGroup>())
            {
                if (!group.interactable)
                {
                    return false;
                }
            }
            return m_Interactable;
        }

        private System.Collections.Generic.IEnumerable<T> GetComponentsInParents<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    yield return found;
                }
            }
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
