/*
 * Base spell slot UI: shows an ability's icon, an optional casting overlay and an optional
 * recovery overlay filled by progress. SetSpell stores the ability, copies its icon onto both icon
 * images and resets recovery to complete. The optional images are null-checked, so a slot may omit
 * them.
 */
using ELLEDEX.EntityAbilities;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class SpellPresetSlot : MonoBehaviour
    {
        #region Fields & Properties
        [SerializeField]
        private RectTransform m_rectTransform;

        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [SerializeField]
        protected Image m_imgSpellIcon;

        [SerializeField]
        private Image m_imgSpellCasting;

        [SerializeField]
        private Image m_imgSpellRecovery;

        public RectTransform RectTransform => m_rectTransform;
        public CanvasGroup CanvasGroup => m_canvasGroup;

        public IAbilityGetter IAbilityGetter { get; private set; }
        #endregion


        protected virtual void Awake()
        {
            // Starts not casting and fully recovered, so neither overlay shows.
            OnCastingStateChanged(false);
            SetRecoveryProgress(1f);
        }
        public void OnCastingStateChanged(bool _bCasting)
        {
            if (m_imgSpellCasting == null)
                return;
            m_imgSpellCasting.gameObject.SetActive(_bCasting);
        }
        public void SetSpell(IAbilityGetter _ability)
        {
            this.IAbilityGetter = _ability;
            // A null ability passes a null icon, which hides the icon images.
            this.SetSpellIcon(_ability?.GetIcon());
            this.SetRecoveryProgress(1f);
        }
        internal void SetSpellIcon(Sprite _icon)
        {
            bool bValidIcon = _icon != null;
            if (bValidIcon)
            {
                m_imgSpellIcon.sprite = _icon;
                if (m_imgSpellRecovery != null)
                    m_imgSpellRecovery.sprite = _icon;
            }
            // On a null icon the old sprite stays assigned, but its objects are hidden.
            m_imgSpellIcon.gameObject.SetActive(bValidIcon);
            if (m_imgSpellRecovery != null)
                m_imgSpellRecovery.gameObject.SetActive(bValidIcon);
        }
        internal void UpdateExtraSpell(Image _image, IAbilityGetter _ability)
        {
            // Later icon and alpha calls target the image passed here instead of the serialized
            // one.
            m_imgSpellIcon = _image;
            SetSpell(_ability);
        }

        internal void SetRecoveryProgress(float _fProgress)
        {
            if (m_imgSpellRecovery != null)
                m_imgSpellRecovery.fillAmount = 1f - _fProgress;
        }
    }
}
