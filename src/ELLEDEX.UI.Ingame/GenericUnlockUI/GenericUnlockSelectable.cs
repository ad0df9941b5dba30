/*
 * One row of the unlock grid shows an unlockable's name, tinted green when unlocked and red when
 * locked. Its unlock and remove buttons change the unlockable's progression state. SetData fills
 * the row and its tooltips; the button handlers recolour the row only when the unlockable reports
 * that the change succeeded.
 */
using ELLEDEX.GameState;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core.CustomControls;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.GenericUnlockUI
{
    public class GenericUnlockSelectable : MonoBehaviour
    {
        #region Properties & Fields

        public IProgressionUnlockable Unlockable { get; private set; }

        [SerializeField]
        private UIButton m_btnUnlock;

        [SerializeField]
        private UIButton m_btnRemove;

        [SerializeField]
        private TextMeshProUGUI m_txtUnlockable;

        private int m_iIndex;

        private bool m_bUnlocked;

        #endregion Properties & Fields

        #region Events Methods

        public void SetData(IProgressionUnlockable _unlockable, int _iIndex, bool _bUnlocked)
        {
            Unlockable = _unlockable;
            m_txtUnlockable.text = _unlockable.strUnlockableDisplayName;
            // The description is wrapped at roughly 35 characters so it fits the unlock tooltip.
            string strSplitDescription = strGetSplitDescription(_unlockable.strUnlockableDescription, 35);
            m_btnUnlock.SetTooltip($"Unlock {m_txtUnlockable.text}\n{strSplitDescription}");
            m_btnRemove.SetTooltip($"Remove {m_txtUnlockable.text}");
            m_iIndex = _iIndex;
            UpdateUnlockedState(_bUnlocked);
        }

        /// <summary>
        /// Starts with a newline. Once the index reaches a multiple of _iSize, it breaks before the
        /// next whitespace, which stays at the start of the new line. Example with size 3: "aaaa
        /// bbbb" gives "\naaaa\n bbbb". If no whitespace follows, no break is added, and several
        /// passed multiples still yield only one break. An empty description returns just "\n".
        /// </summary>
        private string strGetSplitDescription(string _strDescription, int _iSize)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append("\n");
            bool bSplittedAtSpaceCharacter = false;
            for (int i = 0; i < _strDescription.Length; i++)
            {
                if (i != 0 && i % _iSize == 0)
                    bSplittedAtSpaceCharacter = true;

                if (bSplittedAtSpaceCharacter && char.IsWhiteSpace(_strDescription[i]))
                {
                    builder.Append("\n");
                    bSplittedAtSpaceCharacter = false;
                }
                builder.Append(_strDescription[i]);
            }
            return builder.ToString();
        }

        public void UpdateUnlockedState(bool _bUnlocked)
        {
            m_bUnlocked = _bUnlocked;
            UpdateFontColor();
        }

        private void UpdateFontColor()
        {
            m_txtUnlockable.color = m_bUnlocked ? Color.green : Color.red;
        }
        public void OnUnlockButtonClicked()
        {
            // The colour changes only on success, so the row keeps showing its prior state if the
            // add is refused.
            if (Unlockable.bAddUnlockable())
            {
                m_bUnlocked = true;
                UpdateFontColor();
            }
        }
        public void OnRemoveButtonClicked()
        {
            if (Unlockable.bRemoveUnlockable())
            {
                m_bUnlocked = false;
                UpdateFontColor();
            }
        }

        #endregion Events Methods
    }
}
