using UnityEngine;

namespace ELLEDEX.InputUtils
{
    /// <summary>
    /// While started, moves its element against the mouse's offset from the middle of the screen; stopped, the element
    /// goes back to where it was.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class CursorCounterDirectionalMovement : MonoBehaviour
    {
        public static bool s_bMovementDisabled = false;

        [SerializeField]
        private float m_fMovementFactor = 0.02f;

        private bool m_bMoving = false;
        private Vector2 m_v2StartPosition;

        private RectTransform rtElement
        {
            get { return (RectTransform)transform; }
        }

        public void StartMovement()
        {
            m_v2StartPosition = rtElement.anchoredPosition;
            m_bMoving = true;
        }

        public void StopMovement()
        {
            m_bMoving = false;
            rtElement.anchoredPosition = m_v2StartPosition;
        }

        private void Update()
        {
            if (!m_bMoving || s_bMovementDisabled)
            {
                return;
            }
            Vector2 v2MouseOffset = (Vector2)Input.mousePosition - new Vector2(Screen.width / 2f, Screen.height / 2f);
            rtElement.anchoredPosition = m_v2StartPosition - v2MouseOffset * m_fMovementFactor;
        }
    }
}
