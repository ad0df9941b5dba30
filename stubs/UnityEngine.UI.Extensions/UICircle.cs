// Stand-in for UICircle of the Unity UI Extensions package (not available here): a ring graphic whose arc (the drawn
// part, 0 to 1), progress (the part drawn in the progress colour) and progress colour are kept for the start's `show`.
namespace UnityEngine.UI.Extensions
{
    public class UICircle : Graphic
    {
        [SerializeField] private float m_arc = 1f;
        [SerializeField] private Color m_ProgressColor = Color.white;
        [SerializeField] private float m_progress = 0f;

        public Color ProgressColor
        {
            get { return m_ProgressColor; }
            set { m_ProgressColor = value; }
        }

        public void SetProgress(float _fProgress)
        {
            m_progress = Mathf.Clamp(_fProgress, 0f, 1f);
        }

        public void SetArc(float _fArc)
        {
            m_arc = Mathf.Clamp(_fArc, 0f, 1f);
        }

        public void SetProgressColor(Color _color)
        {
            m_ProgressColor = _color;
        }
    }
}
