using UnityEngine;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// A sound effect as the UI plays it.
    /// </summary>
    [System.Serializable]
    public class AudioClipData
    {
        public AudioClip m_audioClip;
    }
}
