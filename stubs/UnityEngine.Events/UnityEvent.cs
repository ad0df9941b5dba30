// Stand-in for UnityEngine.Events (Unity is not available here): UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> m_liListeners = new List<UnityAction>();

        public void AddListener(UnityAction _call) { m_liListeners.Add(_call); }
        public void RemoveListener(UnityAction _call) { m_liListeners.Remove(_call); }
        public void RemoveAllListeners() { m_liListeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in m_liListeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> m_liListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> _call) { m_liListeners.Add(_call); }
        public void RemoveListener(UnityAction<T0> _call) { m_liListeners.Remove(_call); }
        public void RemoveAllListeners() { m_liListeners.Clear(); }

        public void Invoke(T0 _arg0)
        {
            foreach (UnityAction<T0> call in m_liListeners.ToArray())
            {
                call(_arg0);
            }
        }
    }
}
