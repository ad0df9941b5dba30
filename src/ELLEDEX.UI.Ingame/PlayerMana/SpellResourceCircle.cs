/*
 * One circle of a spell resource display, built from stacked images whose fill amounts and alphas
 * its owner sets. fMaxFillAmount marks how much of the circle is usable. The background, flash and
 * warning layers fill to it, and the mana and difference fills are clamped under it whenever it
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.PlayerMana
{
    public class SpellResourceCircle : MonoBehaviour
    {
        /// <summary>
        /// Fades the whole circle at once, unlike the per-layer alphas set on the flash and warning
        /// images.
        /// </summary>
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField] private Image m_imgBackground;
        [SerializeField] private Image m_imgDifference;
        [SerializeField] private Image m_imgMana;
        [SerializeField] private Image m_imgWarning;
        [SerializeField] private Image m_imgFlash;

        /// <summary>
        /// Starts with flash and warning invisible and no difference fill; the mana and max fills
        /// are left for the owner to set.
        /// </summary>
        internal void Initialize()
        {
            SetFlashAlpha(0.0f);
            SetWarningAlpha(0.0f);
            m_imgDifference.fillAmount = 0.0f;
        }
     
        internal float fMaxFillAmount { get; private set; }

        internal void SetAlpha(float _fAlpha)
        {
            m_canvasGroup.alpha = _fAlpha;
        }

        internal void SetFlashAlpha(float _fAlpha)
        {
            // Sets the renderer alpha and leaves the Image color untouched.
            m_imgFlash.canvasRenderer.SetAlpha(_fAlpha);
        }

        internal void SetWarningAlpha(float _fAlpha)
        {
            m_imgWarning.canvasRenderer.SetAlpha(_fAlpha);
        }

        internal void SetManaFillAmount(float _fFillAmount)
        {
            m_imgMana.fillAmount = _fFillAmount;
        }

        /// <summary>
        /// Copies the current mana fill into the difference layer, so after the call both layers
        /// show the same amount.
        /// </summary>
        internal void SetDifferenceToManaFillAmount()
        {
            SetDifferenceFillAmount(m_imgMana.fillAmount);
        }

        internal void SetDifferenceFillAmount(float _fFillAmount)
        {
            m_imgDifference.fillAmount = _fFillAmount;
        }

        internal void SetMaxFillAmount(float _fMaxFillAmount)
        {
            fMaxFillAmount = _fMaxFillAmount;
            m_imgBackground.fillAmount = fMaxFillAmount;
            m_imgFlash.fillAmount = fMaxFillAmount;
            m_imgWarning.fillAmount = fMaxFillAmount;
            // Clamping keeps fills within the new max. For example, lowering the max to 0.5 cuts a
            // mana fill of 0.8 to 0.5, while fills already below it stay as they are.
            m_imgMana.fillAmount = Mathf.Clamp(m_imgMana.fillAmount, 0.0f, fMaxFillAmount);
            m_imgDifference.fillAmount = Mathf.Clamp(m_imgDifference.fillAmount, 0.0f, fMaxFillAmount);
        }
    }
}
