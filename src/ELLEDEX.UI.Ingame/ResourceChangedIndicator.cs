using System.Collections;
using LB_Utility.Singletons;
using LB_Utility.Unity;
using LB_Utility.Unity.ScriptableObjectVariables;
using ELLEDEX.GameState;
using TMPro;
using UnityEngine;
using LB_Utility.Unity.Extensions;

namespace ELLEDEX.UI.Ingame
{
    /// <summary>
    /// Shows the running total of resource changes, holds it for m_fVisibleTime, then fades it out
    /// over m_fFadeOutTime.
    /// </summary>
    public class ResourceChangedIndicator : MonoBehaviour
    {
        [Tooltip("How long will the Indicator be visible until it fades out?")]
        [SerializeField]
        [Min(0f)]
        private float m_fVisibleTime = 2f;
        [SerializeField]
        [Min(0f)]
        private float m_fFadeOutTime = 2f;

        [SerializeField]
        private CanvasGroup m_canvasGroup;
        [SerializeField]
        private TextMeshProUGUI m_txtChangedAmount;
        [SerializeField]
        private ColorVariable_SO m_positiveColor;
        [SerializeField]
        private ColorVariable_SO m_negativeColor;

        private IEnumerator m_coroFadeout;

        private float m_fCurrentFadeTime = 0;

        // Temp cache for ResourceChangedIndicators, which in theory can be reused by the next value change, so that displayed data is not directly overriden
        private int m_iChangedAmount = 0;

        #region Unity Messages

        private void OnDisable()
        {
            m_canvasGroup.alpha = 0f;
            m_iChangedAmount = 0;
            // The fade runs on the Coroutiner singleton rather than on this object, so disabling
            // this object does not stop it by itself.
            Coroutiner.Instance.StopCoroutine(ref m_coroFadeout);
        }

        private void Awake()
        {
            // Need to use canvas group alpha instead, as the status bar requires the indicator script to be always active (because of the one-frame delay) but we want it to be invisible 
            m_canvasGroup.alpha = 0f;
        }

        #endregion

        internal void OnResourceChanged(int _iChangedAmount)
        {
            // Stat did not change
            if (_iChangedAmount == 0)
                return;

            // Always increase the changed amount, in case multiple resources where changed, while the indicator was still showing the fadeout of the prior change
            m_iChangedAmount += _iChangedAmount;

            // Colour follows the running total, not the latest change: +5 then -8 shows "-3" in
            // the negative colour.
            m_txtChangedAmount.color = m_iChangedAmount > 0 ? m_positiveColor.RuntimeValue : m_negativeColor.RuntimeValue;
            
            // Only apply sign logic here, so that 0 resource changes are not even shown
            m_txtChangedAmount.text = m_iChangedAmount.ToString("+#;-#;0");

            // Reset fading
            m_canvasGroup.alpha = 1f;
            // The shared timer restarts, so a new change restarts the hold phase at full
            // visibility.
            m_fCurrentFadeTime = 0f;
            // Passing the same ref replaces any running fade instead of starting a second one.
            Coroutiner.Instance.StartCoroutine(ref m_coroFadeout, coroFadeOut(), true);
        }

        private IEnumerator coroFadeOut()
        {
            while (m_fCurrentFadeTime < m_fVisibleTime)
            {
                // Wait if game is paused, because this indicator is based on stats, which can be changed while the game is paused
                while(GameStateManager.bGamePaused == true)
                    yield return null;
                
                // Unscaled time makes the hold real time; pauses are excluded by the wait loop
                // above.
                m_fCurrentFadeTime += Time.unscaledDeltaTime;
                yield return null;
            }

            // The same timer is reused to measure the fade phase.
            m_fCurrentFadeTime = 0f;

            while (m_fCurrentFadeTime < m_fFadeOutTime)
            {
                // Wait if game is paused, because this indicator is based on stats, which can be changed while the game is paused
                while(GameStateManager.bGamePaused == true)
                    yield return null;
                
                m_fCurrentFadeTime += Time.unscaledDeltaTime;
                // With a fade time of 2 and 0.5 elapsed, alpha is 0.75. Lerp clamps, so
                // overshooting on the last frame gives 0.
                m_canvasGroup.alpha = Mathf.Lerp(1f, 0f, m_fCurrentFadeTime / m_fFadeOutTime);
                yield return null;
            }

            // Reset changed amount only when fade in finished (or the indicator is disabled), as resource might be changed while fade-in is still in progress, which is at the cost of better information accessibility
            m_iChangedAmount = 0;
        }
    }
}
