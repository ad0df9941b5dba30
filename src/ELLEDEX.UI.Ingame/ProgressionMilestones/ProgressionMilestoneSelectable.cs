/*
 * One row of the milestone test grid. It shows a milestone's name in green when unlocked and red
 * when locked. Its two buttons ask ProgressionMilestoneTestUI.Instance to unlock or remove the
 * milestone at its stored index, and the colour changes only when that call reports success.
 */
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core.CustomControls;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.ProgressionMilestones
{
    public class ProgressionMilestoneSelectable : MonoBehaviour
    {
        [SerializeField] private UIButton m_btnUnlockMilestone;
        [SerializeField] private UIButton m_btnRemoveMilestone;
        [SerializeField] private TextMeshProUGUI m_txtMilestone;
        /// <summary>
        /// Position of the milestone in the screen's whole loaded list, not within the current
        /// page.
        /// </summary>
        private int m_iIndex;
        private bool m_bUnlocked;

        private void Start()
        {
            m_btnUnlockMilestone.onClick.AddListener(OnUnlockMilestoneButtonClicked);
            m_btnRemoveMilestone.onClick.AddListener(OnRemoveMilestoneButtonClicked);
        }

        private void OnDestroy()
        {
            // Removes every listener on both buttons, not only the two added in Start.
            m_btnUnlockMilestone?.onClick.RemoveAllListeners();
            m_btnRemoveMilestone?.onClick.RemoveAllListeners();
        }

        public void SetData(ProgressionMilestoneBase_SO _milestone, int _iIndex, bool _bUnlocked)
        {
            string strMilestoneName = _milestone.name;
            // Drops everything up to and including the first underscore, so "AB_Name" shows
            // "Name". With no underscore, IndexOf gives -1 and Substring(0) keeps the whole name.
            int iPrefixIndex = strMilestoneName.IndexOf('_');
            strMilestoneName = strMilestoneName.Substring(iPrefixIndex + 1);
            m_txtMilestone.text = strMilestoneName;

            m_iIndex = _iIndex;
            UpdateUnlockedState(_bUnlocked);
        }

        public void UpdateUnlockedState(bool _bUnlocked)
        {
            m_bUnlocked = _bUnlocked;
            UpdateFontColor();
        }

        private void UpdateFontColor()
        {
            m_txtMilestone.color = m_bUnlocked ? Color.green : Color.red;
        }

        /// <summary>
        /// Relies on ProgressionMilestoneTestUI.Instance being set, which happens in that screen's
        /// Awake.
        /// </summary>
        public void OnUnlockMilestoneButtonClicked()
        {
            if (ProgressionMilestoneTestUI.Instance.bTryUnlockMilestone(m_iIndex))
            {
                m_bUnlocked = true;
                UpdateFontColor();
            }
        }

        public void OnRemoveMilestoneButtonClicked()
        {
            if (ProgressionMilestoneTestUI.Instance.bTryRemoveMilestone(m_iIndex))
            {
                m_bUnlocked = false;
                UpdateFontColor();
            }
        }
    }
}
