// Stand-in for UICircle of the Unity UI Extensions package (not available here): a ring graphic whose arc (the drawn
// part, 0 to 1) and progress colour are kept for the start's `show`.
namespace UnityEngine.UI.Extensions
{
    public class UICircle : Graphic
    {
        [SerializeField] private float m_arc = 1f;
        [SerializeField] private Color m_ProgressColor = Color.white;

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
