/*
 * Shows an interaction's progress on a circle in two phases. InteractionDelayUpdate paints the
 * circle in the delay color and counts as finished once progress reaches 1. InteractionTimerUpdate
 * paints it in the timer color and counts as finished once progress falls to 0. bTimerFinished
 * always reflects whichever update ran last.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace ELLEDEX.UI.Ingame.Interaction
{
    public class InteractionTimerDisplay : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField]
        private RectTransform m_rectTransform;

        [SerializeField]
        private UICircle m_progressCircle;

        [SerializeField]
        private Color m_colorDelay, m_colorTimer;

        #endregion

        #region Properties

        /// <summary>
        /// Rewritten on every update call. It reads false until the first update.
        /// </summary>
        public bool bTimerFinished { get; private set; }

        #endregion

        #region Interaction

        public void InteractionDelayUpdate(float _fProgress)
        {
            m_progressCircle.ProgressColor = m_colorDelay;
            m_progressCircle.SetProgress(_fProgress);

            bTimerFinished = _fProgress >= 1.0f;
        }

        public void InteractionTimerUpdate(float _fProgress)
        {
            m_progressCircle.ProgressColor = m_colorTimer;
            m_progressCircle.SetProgress(_fProgress);

            bTimerFinished = _fProgress <= 0.0f;
        }

        #endregion

        #region UI Methods

        public void UpdatePosition(Vector2 _v2Position)
        {
            m_rectTransform.anchoredPosition = _v2Position;
        }

        #endregion
    }
}
