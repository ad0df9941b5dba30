/*
 * Keeps one multicast delegate per event type and invokes the one stored under a triggered event's
 * runtime type; Awake makes this component the shared Instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using LB_Utility.Singletons;

namespace LB_Utility.Unity.EventManager
{
    /// <summary>
    /// Event bus for one family of events (T): listeners are kept by event type and a triggered event reaches
    /// the listeners of its own type.
    /// </summary>
    public class UnityEventManager<T> : MonoBehaviourSingleton<UnityEventManager<T>> where T : class
    {
        public delegate void GameEventDelegate<TEvent>(TEvent _event) where TEvent : T;

        private readonly Dictionary<Type, Delegate> m_dictListeners = new Dictionary<Type, Delegate>();

        private void Awake()
        {
            CreateInstance();
        }

        public void AddListener<TEvent>(GameEventDelegate<TEvent> _listener) where TEvent : T
        {
            // With no listeners yet, listeners is null and Combine returns _listener alone.
            m_dictListeners.TryGetValue(typeof(TEvent), out Delegate listeners);
            m_dictListeners[typeof(TEvent)] = Delegate.Combine(listeners, _listener);
        }

        public void RemoveListener<TEvent>(GameEventDelegate<TEvent> _listener) where TEvent : T
        {
            if (m_dictListeners.TryGetValue(typeof(TEvent), out Delegate listeners))
            {
                // Removing the last listener leaves a null entry, which TriggerEvent skips.
                m_dictListeners[typeof(TEvent)] = Delegate.Remove(listeners, _listener);
            }
        }

        public void TriggerEvent(T _event)
        {
            // The lookup uses the exact runtime type, so a listener added for a base type of
            // _event is not called.
            if (!m_dictListeners.TryGetValue(_event.GetType(), out Delegate listeners) || listeners == null)
            {
                return;
            }
            try
            {
                listeners.DynamicInvoke(_event);
            }
            catch (TargetInvocationException exception)
            {
                // DynamicInvoke wraps a listener's exception; rethrowing the inner one keeps its
                // original type and stack trace.
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }
    }
}
