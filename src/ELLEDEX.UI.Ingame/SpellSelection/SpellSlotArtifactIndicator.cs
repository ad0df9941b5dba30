/*
 * Shows an artifact count as pips: the background is visible when the count is above zero, and
 * indicator i is visible when the count exceeds i. For example, 2 artifacts with 3 pips shows the
 * first two. Awake starts the count at zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class SpellSlotArtifactIndicator : MonoBehaviour
    {
        #region Fields & Properties
        [SerializeField]
        private Image m_imgBackground;

        [SerializeField]
        private Image[] m_arIndicators;
        #endregion


        void Awake()
        {
            SetArtifactAmount(0);
        }
        internal void SetArtifactAmount(int _iArtifacts)
        {
            m_imgBackground.canvasRenderer.SetAlpha(_iArtifacts > 0 ? 1 : 0);
            for (int i = 0; i < m_arIndicators.Length; i++)
            {
                Image indicator = m_arIndicators[i];
                indicator.canvasRenderer.SetAlpha(_iArtifacts > i ? 1 : 0);
            }
        }
    }
}
