// Stand-in for UnityEngine.AudioSource (Unity is not available here): the clip, volume, loop flag and mixer group
// that src sets, and whether the source plays; no sound is mixed, so a clip plays until it is stopped.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        private bool m_bPlaying;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set { m_audioClip = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp(value, 0f, 1f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool isPlaying
        {
            get { return m_bPlaying && isActiveAndEnabled; }
        }

        /// <summary>
        /// Plays the clip from its start; a source that is inactive or has no clip stays silent.
        /// </summary>
        public void Play()
        {
            m_bPlaying = isActiveAndEnabled && m_audioClip != null;
        }

        public void Stop()
        {
            m_bPlaying = false;
        }

        /// <summary>
        /// Plays _clip once on top of what the source plays, at _fVolumeScale times its volume.
        /// </summary>
        public void PlayOneShot(AudioClip _clip, float _fVolumeScale = 1f)
        {
            if (_clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            }
        }

        private void OnDisable()
        {
            m_bPlaying = false;
        }
    }
}
