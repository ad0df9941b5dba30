// Stand-in for UnityEngine.TrailRenderer (Unity is not available here): the trail's length in seconds and whether it
// draws; nothing is drawn, so clearing it has nothing to take away.
namespace UnityEngine
{
    public sealed class TrailRenderer : Behaviour
    {
        [SerializeField] private float m_Time = 0.2f;

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public void Clear()
        {
        }
    }
}
