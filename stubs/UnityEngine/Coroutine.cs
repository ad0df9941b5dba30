// Stand-in for Unity's coroutine types (Unity is not available here): a Coroutine goes on the frame after it
// yields; src yields nothing but null.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_bDone;
        private int m_iReadyFrame;

        internal Coroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            m_owner = _owner;
            m_routine = _routine;
        }

        internal void Wait()
        {
            m_iReadyFrame = Time.frameCount + 1;
        }

        internal bool bReady
        {
            get { return Time.frameCount >= m_iReadyFrame; }
        }
    }
}
