// Stand-ins for UnityEngine.Canvas, CanvasGroup, Animation, Sprite and AudioClip (Unity is not available here).
// Nothing is rendered: the start's `show` prints what a Canvas that is enabled would draw.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// The canvas covers the screen (screen space), in pixels.
        /// </summary>
        public Rect pixelRect
        {
            get { return new Rect(Vector2.zero, new Vector2(Screen.width, Screen.height)); }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp(value, 0f, 1f); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    /// <summary>
    /// Plays its default clip, which lasts m_fClipLength seconds; no poses are sampled.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        [SerializeField] private float m_fClipLength = 0.5f;
        private float m_fPlayedTime = -1f;

        public bool isPlaying
        {
            get { return m_fPlayedTime >= 0f; }
        }

        public bool Play()
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            m_fPlayedTime = 0f;
            return true;
        }

        public void Stop()
        {
            m_fPlayedTime = -1f;
        }

        /// <summary>
        /// Back to the clip's start; a playing clip plays on from there.
        /// </summary>
        public void Rewind()
        {
            if (isPlaying)
            {
                m_fPlayedTime = 0f;
            }
        }

        private void Update()
        {
            // The clip never loops here, unlike a looping clip in Unity.
            if (isPlaying && (m_fPlayedTime += Time.deltaTime) >= m_fClipLength)
            {
                Stop();
            }
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }
}
