// Stand-in for the handles of Unity's Addressables (the package is not available here): every load is complete when
// it is handed out, so WaitForCompletion returns at once and a Completed handler runs when it is added. Release makes
// the handle and its copies invalid.
using System;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed,
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly Operation m_operation;

        internal AsyncOperationHandle(TObject _result, bool _bSucceeded)
        {
            m_operation = new Operation(_result, _bSucceeded ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed);
        }

        public TObject Result
        {
            get { return m_operation.m_result; }
        }

        public AsyncOperationStatus Status
        {
            get { return m_operation.m_eStatus; }
        }

        /// <summary>
        /// What the operation loads, for messages.
        /// </summary>
        public string DebugName
        {
            get { return "Load " + typeof(TObject).Name; }
        }

        /// <summary>
        /// Runs the handler with this handle; the load is already complete.
        /// </summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { value(this); }
            remove { }
        }

        public bool IsValid()
        {
            return m_operation != null && !m_operation.m_bReleased;
        }

        public TObject WaitForCompletion()
        {
            return Result;
        }

        internal void Release()
        {
            m_operation.m_bReleased = true;
        }

        private sealed class Operation
        {
            internal readonly TObject m_result;
            internal readonly AsyncOperationStatus m_eStatus;
            internal bool m_bReleased;

            internal Operation(TObject _result, AsyncOperationStatus _eStatus)
            {
                m_result = _result;
                m_eStatus = _eStatus;
            }
        }
    }
}
