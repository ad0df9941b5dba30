// Stand-in for UnityEngine.AnimationCurve (Unity is not available here): keys joined by Hermite curves, as Unity
// evaluates them; before the first key and after the last the curve holds their values.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [Serializable]
        internal struct Keyframe
        {
            public float m_fTime;
            public float m_fValue;
            public float m_fInTangent;
            public float m_fOutTangent;

            public Keyframe(float _fTime, float _fValue)
            {
                m_fTime = _fTime;
                m_fValue = _fValue;
                m_fInTangent = 0f;
                m_fOutTangent = 0f;
            }
        }

        [SerializeField] private Keyframe[] m_arKeys = new Keyframe[0];

        /// <summary>
        /// From _fValueStart at _fTimeStart to _fValueEnd at _fTimeEnd, slow at both ends (flat tangents).
        /// </summary>
        public static AnimationCurve EaseInOut(float _fTimeStart, float _fValueStart, float _fTimeEnd, float _fValueEnd)
        {
            AnimationCurve curve = new AnimationCurve();
            curve.m_arKeys = new[] { new Keyframe(_fTimeStart, _fValueStart), new Keyframe(_fTimeEnd, _fValueEnd) };
            return curve;
        }

        /// <summary>
        /// A straight line from _fValueStart at _fTimeStart to _fValueEnd at _fTimeEnd.
        /// </summary>
        public static AnimationCurve Linear(float _fTimeStart, float _fValueStart, float _fTimeEnd, float _fValueEnd)
        {
            AnimationCurve curve = EaseInOut(_fTimeStart, _fValueStart, _fTimeEnd, _fValueEnd);
            float fTangent = (_fValueEnd - _fValueStart) / (_fTimeEnd - _fTimeStart);
            for (int i = 0; i < curve.m_arKeys.Length; i++)
            {
                curve.m_arKeys[i].m_fInTangent = fTangent;
                curve.m_arKeys[i].m_fOutTangent = fTangent;
            }
            return curve;
        }

        /// <summary>
        /// The curve's value at _fTime; 0 for a curve without keys.
        /// </summary>
        public float Evaluate(float _fTime)
        {
            if (m_arKeys.Length == 0)
            {
                return 0f;
            }
            if (_fTime <= m_arKeys[0].m_fTime)
            {
                return m_arKeys[0].m_fValue;
            }
            for (int i = 1; i < m_arKeys.Length; i++)
            {
                Keyframe key0 = m_arKeys[i - 1];
                Keyframe key1 = m_arKeys[i];
                if (_fTime > key1.m_fTime)
                {
                    continue;
                }
                float fDuration = key1.m_fTime - key0.m_fTime;
                if (fDuration <= 0f)
                {
                    return key1.m_fValue;
                }
                float fS = (_fTime - key0.m_fTime) / fDuration;
                float fS2 = fS * fS;
                float fS3 = fS2 * fS;
                return (2f * fS3 - 3f * fS2 + 1f) * key0.m_fValue + (fS3 - 2f * fS2 + fS) * fDuration * key0.m_fOutTangent
                    + (-2f * fS3 + 3f * fS2) * key1.m_fValue + (fS3 - fS2) * fDuration * key1.m_fInTangent;
            }
            return m_arKeys[m_arKeys.Length - 1].m_fValue;
        }
    }
}
