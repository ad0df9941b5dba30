// Stand-in for Unity's coroutine types (Unity is not available here): Coroutine and the yield instructions
// null, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitUntil, WaitWhile, CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stackRoutines = new Stack<IEnumerator>();
        internal bool m_bDone;
        private object m_wait;
        private int m_iReadyFrame;
        private float m_fReadyTime;

        internal Coroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            m_owner = _owner;
            m_stackRoutines.Push(_routine);
        }

        internal void Wait(object _wait)
        {
            m_wait = _wait;
            m_iReadyFrame = Time.frameCount + 1;
            if (_wait is WaitForSeconds waitForSeconds)
            {
                m_fReadyTime = Time.time + waitForSeconds.m_fSeconds;
            }
        }

        internal bool bReady(bool _bEndOfFrame)
        {
            switch (m_wait)
            {
                case WaitForEndOfFrame _:
                    return _bEndOfFrame;
                case WaitForSeconds _:
                    return !_bEndOfFrame && Time.time >= m_fReadyTime;
                case Coroutine other:
                    return !_bEndOfFrame && other.m_bDone;
                default:
                    return !_bEndOfFrame && Time.frameCount >= m_iReadyFrame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_fSeconds;

        public WaitForSeconds(float _fSeconds)
        {
            m_fSeconds = _fSeconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_fUntil;

        public WaitForSecondsRealtime(float _fSeconds)
        {
            m_fUntil = Time.unscaledTime + _fSeconds;
        }

        public override bool keepWaiting
        {
            get { return Time.unscaledTime < m_fUntil; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> _predicate)
        {
            m_predicate = _predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> _predicate)
        {
            m_predicate = _predicate;
        }

        public override bool keepWaiting
        {
            get { return m_predicate(); }
        }
    }
}
