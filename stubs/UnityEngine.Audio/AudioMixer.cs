// Stand-in for UnityEngine.Audio.AudioMixer (Unity is not available here): the exposed parameters, which start at
// 0 dB; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        [SerializeField] private string[] m_arExposedParameters = new string[0];
        private readonly Dictionary<string, float> m_dictValues = new Dictionary<string, float>();

        public bool GetFloat(string _strName, out float _fValue)
        {
            _fValue = 0f;
            if (System.Array.IndexOf(m_arExposedParameters, _strName) < 0)
            {
                return false;
            }
            // Unity reads an exposed parameter that was never set as the value saved in the mixer
            // asset, not as zero.
            m_dictValues.TryGetValue(_strName, out _fValue);
            return true;
        }

        public bool SetFloat(string _strName, float _fValue)
        {
            if (System.Array.IndexOf(m_arExposedParameters, _strName) < 0)
            {
                return false;
            }
            m_dictValues[_strName] = _fValue;
            return true;
        }
    }
}
