// Stand-ins for UnityEngine.UI's Graphic and Image, and UnityEngine's CanvasRenderer (Unity is not available here):
// colour, sprite, fill amount and the renderer's alpha, which the start's `show` prints.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>(); }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// What a Graphic draws with; its alpha multiplies the graphic's colour.
    /// </summary>
    public sealed class CanvasRenderer : Component
    {
        private float m_fAlpha = 1f;

        public float GetAlpha()
        {
            return m_fAlpha;
        }

        public void SetAlpha(float _fAlpha)
        {
            m_fAlpha = _fAlpha;
        }
    }
}
