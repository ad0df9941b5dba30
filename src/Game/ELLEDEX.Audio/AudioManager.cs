using System.Collections.Generic;
using LB_Utility.Singletons;
using UnityEngine.Audio;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// Keeps the mixer snapshots that are active; the one added last is the one that is heard.
    /// </summary>
    public class AudioManager : MonoBehaviourSingleton<AudioManager>
    {
        private readonly List<AudioMixerSnapshot> m_liActiveSnapshots = new List<AudioMixerSnapshot>();

        private void Awake()
        {
            CreateInstance();
        }

        public void AddActiveAudioSnapshot(AudioMixerSnapshot _snapshot)
        {
            m_liActiveSnapshots.Remove(_snapshot);
            m_liActiveSnapshots.Add(_snapshot);
        }

        public void RemoveActiveAudioSnapshot(AudioMixerSnapshot _snapshot)
        {
            m_liActiveSnapshots.Remove(_snapshot);
        }
    }
}
