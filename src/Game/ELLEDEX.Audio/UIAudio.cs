using UnityEngine;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// Plays the UI's sound effects through one AudioSource that lives as long as the game.
    /// </summary>
    public static class UIAudio
    {
        private static AudioSource s_audioSource = null;

        public static void PlayOneShot(AudioClipData _clipData)
        {
            if (_clipData == null || _clipData.m_audioClip == null)
            {
                return;
            }
            if (s_audioSource == null)
            {
                GameObject goUIAudio = new GameObject("UIAudio");
                Object.DontDestroyOnLoad(goUIAudio);
                s_audioSource = goUIAudio.AddComponent<AudioSource>();
            }
            s_audioSource.PlayOneShot(_clipData.m_audioClip, 1f);
        }
    }
}
