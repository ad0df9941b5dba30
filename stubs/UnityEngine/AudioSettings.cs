// Stand-in for Unity's audio settings (Unity is not available here): the output's configuration is kept; nothing is
// played, so a new speaker mode changes nothing else.
namespace UnityEngine
{
    public enum AudioSpeakerMode
    {
        Stereo = 2,
        Mode5point1 = 5,
    }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
    }

    public static class AudioSettings
    {
        private static AudioConfiguration s_configuration = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo };

        public static AudioConfiguration GetConfiguration()
        {
            return s_configuration;
        }

        /// <summary>
        /// Restarts the audio output with the configuration.
        /// </summary>
        public static bool Reset(AudioConfiguration _configuration)
        {
            s_configuration = _configuration;
            return true;
        }
    }
}
