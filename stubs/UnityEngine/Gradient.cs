// Stand-in for UnityEngine.Gradient (Unity is not available here): colours at times from 0 to 1, blended linearly
// between them as Unity's blend mode does. Unity keeps alpha in keys of its own; here a key's colour holds its alpha.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_arColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        /// <summary>
        /// The keys, in the order of their times.
        /// </summary>
        public GradientColorKey[] colorKeys
        {
            get { return m_arColorKeys; }
            set { m_arColorKeys = value; }
        }

        public Color Evaluate(float _fTime)
        {
            if (_fTime <= m_arColorKeys[0].time)
            {
                return m_arColorKeys[0].color;
            }
            for (int i = 1; i < m_arColorKeys.Length; i++)
            {
                GradientColorKey key0 = m_arColorKeys[i - 1];
                GradientColorKey key1 = m_arColorKeys[i];
                if (_fTime <= key1.time)
                {
                    float fT = key1.time > key0.time ? (_fTime - key0.time) / (key1.time - key0.time) : 1f;
                    return new Color(Mathf.Lerp(key0.color.r, key1.color.r, fT), Mathf.Lerp(key0.color.g, key1.color.g, fT),
                        Mathf.Lerp(key0.color.b, key1.color.b, fT), Mathf.Lerp(key0.color.a, key1.color.a, fT));
                }
            }
            return m_arColorKeys[m_arColorKeys.Length - 1].color;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color _color, float _fTime)
        {
            color = _color;
            time = _fTime;
        }
    }
}
