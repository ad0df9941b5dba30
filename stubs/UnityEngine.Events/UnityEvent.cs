// Stand-in for UnityEngine.Events (Unity is not available here): UnityEvent with runtime listeners, and the calls a
// scene wires to an object's public method (persistent calls, called first; kept in a copy, pointing into the copy).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    /// <summary>
    /// A call that the scene wires: m_MethodName of m_Target, with the event's argument if the event has one.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] private Object m_Target;
        [SerializeField] private string m_MethodName;

        internal static void InvokeAll(List<PersistentCall> _liCalls, Type[] _arTypes, object[] _arArgs)
        {
            foreach (PersistentCall call in _liCalls.ToArray())
            {
                try
                {
                    call.m_Target.GetType().GetMethod(call.m_MethodName, _arTypes).Invoke(call.m_Target, _arArgs);
                }
                catch (TargetInvocationException exception)
                {
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<UnityAction> m_liListeners = new List<UnityAction>();

        public void AddListener(UnityAction _call) { m_liListeners.Add(_call); }
        public void RemoveListener(UnityAction _call) { m_liListeners.Remove(_call); }
        public void RemoveAllListeners() { m_liListeners.Clear(); }

        public void Invoke()
        {
            PersistentCall.InvokeAll(m_PersistentCalls, Type.EmptyTypes, null);
            foreach (UnityAction call in m_liListeners.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<UnityAction<T0>> m_liListeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> _call) { m_liListeners.Add(_call); }
        public void RemoveListener(UnityAction<T0> _call) { m_liListeners.Remove(_call); }
        public void RemoveAllListeners() { m_liListeners.Clear(); }

        public void Invoke(T0 _arg0)
        {
            PersistentCall.InvokeAll(m_PersistentCalls, new[] { typeof(T0) }, new object[] { _arg0 });
            foreach (UnityAction<T0> call in m_liListeners.ToArray())
            {
                call(_arg0);
            }
        }
    }
}
