/*
 * Draws a faction's reputation progress as a bar filling part of its parent and shows the
 * completed text at full progress.
 */
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.FactionApp
{
    public class FactionReputationDisplay : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_rtProgressBar;

        [SerializeField]
        private TextMeshProUGUI m_txtCompleted;


        public void SetRelativeRewardProgress(float _fProgress)
        {
            // Setting anchor x to the fraction, then zeroing sizeDelta, makes the bar span exactly
            // that share of the parent, e.g. 0.75 gives three quarters.
            m_rtProgressBar.anchorMax =  new Vector2( _fProgress, m_rtProgressBar.anchorMax.y );
            m_rtProgressBar.sizeDelta =  Vector2.zero;
            m_txtCompleted.gameObject.SetActive( _fProgress >= 1f );
        }
    }
}
