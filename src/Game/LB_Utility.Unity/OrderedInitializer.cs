using System;
using UnityEngine;

namespace LB_Utility.Unity
{
    public static class OrderedInitializer
    {
        /// <summary>
        /// Called by an IOrderedInitializable when its step is done, which lets the next one run.
        /// </summary>
        public delegate void InitializationCallback();
    }

    /// <summary>
    /// Runs OrderedAwake of its initializables one after the other, each when the one before has called back,
    /// then OrderedStart the same way, then tells the listeners that the scene is initialized.
    /// </summary>
    public abstract class OrderedInitializer<T> : MonoBehaviour where T : OrderedInitializer<T>
    {
        private static bool s_bInitialized = false;
        private static event Action s_onInitialized;

        [SerializeField]
        private MonoBehaviour[] m_arInitializables = null;

        public static void AddInitializedListener(Action _listener)
        {
            if (s_bInitialized)
            {
                _listener.Invoke();
            }
            else
            {
                s_onInitialized += _listener;
            }
        }

        private void Awake()
        {
            InitializeNext(0, true);
        }

        private void OnDestroy()
        {
            s_bInitialized = false;
            s_onInitialized = null;
        }

        private void InitializeNext(int _iIndex, bool _bAwake)
        {
            if (_iIndex == m_arInitializables.Length)
            {
                if (_bAwake)
                {
                    InitializeNext(0, false);
                }
                else
                {
                    s_bInitialized = true;
                    Action onInitialized = s_onInitialized;
                    s_onInitialized = null;
                    onInitialized?.Invoke();
                }
                return;
            }

            IOrderedInitializable initializable = (IOrderedInitializable)m_arInitializables[_iIndex];
            OrderedInitializer.InitializationCallback finishedCallback = () => InitializeNext(_iIndex + 1, _bAwake);
            if (_bAwake)
            {
                initializable.OrderedAwake(finishedCallback);
            }
            else
            {
                initializable.OrderedStart(finishedCallback);
            }
        }
    }
}
