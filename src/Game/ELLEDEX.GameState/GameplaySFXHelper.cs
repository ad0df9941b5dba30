using ELLEDEX.Audio;
using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.GameState
{
    /// <summary>
    /// Plays the sound effects of gameplay objects through its AudioSource, at the volume of their 3D settings.
    /// </summary>
    public class GameplaySFXHelper : MonoBehaviourSingleton<GameplaySFXHelper>
    {
        [SerializeField]
        private AudioSource m_audioSource = null;

        private void Awake()
        {
            CreateInstance();
        }

        /// <summary>
        /// Plays the clip where _source is.
        /// </summary>
        public void PlayOneShot(AudioClipData _clipData, Audio3DSettings _audio3DSettings, MonoBehaviour _source)
        {
            if (_clipData == null || _clipData.m_audioClip == null)
            {
                return;
            }
            m_audioSource.transform.position = _source.transform.position;
            m_audioSource.PlayOneShot(_clipData.m_audioClip, _audio3DSettings != null ? _audio3DSettings.fVolume : 1f);
        }
    }
}
