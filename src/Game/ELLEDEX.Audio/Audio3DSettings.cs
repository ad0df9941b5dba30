using UnityEngine;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// How loud a sound effect plays in the world.
    /// </summary>
    [System.Serializable]
    public class Audio3DSettings
    {
        [SerializeField]
        private float m_fVolume = 1f;

        public float fVolume
        {
            get { return m_fVolume; }
        }
    }
}
