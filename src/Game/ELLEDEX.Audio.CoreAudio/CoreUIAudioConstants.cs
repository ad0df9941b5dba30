using UnityEngine;

namespace ELLEDEX.Audio.CoreAudio
{
    /// <summary>
    /// The sound effects of the core UI; the loaded asset is the one they are played from.
    /// </summary>
    public class CoreUIAudioConstants : ScriptableObject
    {
        private static CoreUIAudioConstants s_instance = null;

        [SerializeField]
        private AudioClipData m_sfxButtonPress = null;

        public static AudioClipData SfxButtonPress
        {
            get { return s_instance?.m_sfxButtonPress; }
        }

        private void OnEnable()
        {
            s_instance = this;
        }

        private void OnDisable()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
    }
}
