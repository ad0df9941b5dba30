/*
 * One position of the dungeon seed. A rune dropped on it copies the source's icon and character,
 * shows the icon and switches the border to the active colour. Reset shows a "?" placeholder,
 * clears the character to '\0' and uses the inactive colour. Dragging from it is allowed only
 * while it holds a rune, and PlayAnimation flags it when empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class RuneTraySeedSlot : RuneTrayRuneSlot
    {
        #region Serialized fields
        [SerializeField]
        protected TMP_Text m_txtSeedRune;

        [SerializeField]
        private Image m_imgBorder;

        [SerializeField]
        private Color m_inactiveColor;

        [SerializeField]
        private Color m_activeColor;

        [SerializeField]
        private Animation m_animInvalidSeed;
        #endregion

        /// <summary>
        /// Both the Inspector flag and a non-empty character are required.
        /// </summary>
        public override bool bCanStartDragDrop => base.bCanStartDragDrop && m_traySeedChar != '\0';

        #region Methods
        internal override void SetRuneSlotData(RuneTrayRuneSlot _slot)
        {
            // Shows the icon and hides the placeholder text.
            UpdateIconAndTextEnabledState(true);
            SetRuneIcon(_slot.ImgRuneIcon.sprite);
            // Only the sprite and the character are copied; the source slot is left unchanged.
            m_traySeedChar = _slot.SeedChar;
            m_imgBorder.color = m_activeColor;
        }

        internal void ResetRuneSlot()
        {
            UpdateIconAndTextEnabledState(false);
            m_txtSeedRune.text = "?";
            // '\0' is the empty marker that bSeedHasFourChars and bSeedIsInDefaultState check.
            m_traySeedChar = '\0';
            m_imgBorder.color = m_inactiveColor;
        }
        private void UpdateIconAndTextEnabledState(bool _bIconEnabled)
        {
            m_imgRuneIcon.gameObject.SetActive(_bIconEnabled);
            m_txtSeedRune.gameObject.SetActive(!_bIconEnabled);
        }

        internal void PlayAnimation()
        {
            // Only empty slots play the invalid animation, so after a failed save just the missing
            // positions animate.
            if(m_traySeedChar == '\0') 
            {
                m_animInvalidSeed.Play();
            }
        }
        #endregion
    }
}
