/*
 * Represents one lost schoolmate entry in a list. It shows the schoolmate's name in green when
 * unlocked and in red when locked. Its two buttons ask the LostSchoolmateUnlockUI singleton to
 * rescue or remove the schoolmate at the stored index. SetData must run before the buttons are
 * used, since m_iIndex otherwise keeps its default of 0.
 */
using ELLEDEX.LostSchoolmates;
using ELLEDEX.UI.Core.CustomControls;
using ELLEDEX.UI.Ingame.Schoolmates;
using TMPro;
using UnityEngine;


namespace ELLEDEX.UI.Ingame
{
    public class LostSchoolmateSelectable : MonoBehaviour
    {

        // Instanced Variables =====================================================================

        [SerializeField] private UIButton m_btnRescueLostSchoolmate = default;
        [SerializeField] private UIButton m_btnRemoveRescuedSchoolmate = default;

        [SerializeField] private TextMeshProUGUI m_txtSchoolmate = default;

        private int m_iIndex;
        private bool m_bUnlocked;

        // MonoBehaviour Methods ===================================================================

        private void Start()
        {
            m_btnRescueLostSchoolmate.onClick.AddListener(OnRescueLostSchoolmateButtonClicked);
            m_btnRemoveRescuedSchoolmate.onClick.AddListener(OnRemoveRescuedSchoolmateButtonClicked);
        }

        private void OnDestroy()
        {
            // The null-conditional checks skip buttons that are missing at destruction.
            m_btnRescueLostSchoolmate?.onClick.RemoveAllListeners();
            m_btnRemoveRescuedSchoolmate?.onClick.RemoveAllListeners();
        }

        // Instance Methods ========================================================================

        public void SetData(LostSchoolmate_SO _lostSchoolmate, int _iIndex, bool _bUnlocked)
        {
            // The label uses the object's name, not a separate display field.
            m_txtSchoolmate.text = _lostSchoolmate.name;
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
            m_txtSchoolmate.color = m_bUnlocked ? Color.green : Color.red;
        }

        public void OnRescueLostSchoolmateButtonClicked()
        {
            // The local state and color change only when the singleton reports success, so a
            // refused rescue leaves the entry red.
            if (LostSchoolmateUnlockUI.Instance.bTryRescueLostSchoolmate(m_iIndex))
            {
                m_bUnlocked = true;
                UpdateFontColor();
            }
        }

        public void OnRemoveRescuedSchoolmateButtonClicked()
        {
            // Likewise, a refused removal leaves the entry green.
            if (LostSchoolmateUnlockUI.Instance.bTryRemoveRescuedSchoolmate(m_iIndex))
            {
                m_bUnlocked = false;
                UpdateFontColor();
            }
        }
    }
}
