/*
 * Popup that announces a newly unlocked smartphone app, always with SmartphoneApp priority. Each
 * accepted unlock stores its app data in a local queue and raises OnPopUpQueueChanged with this
 * object, so the queue handler holds one entry per unlock. Each activation takes the oldest stored
 * data, fills in the icon and texts, then goes on with the base activation.
 */
using ELLEDEX.UI.Ingame.InfoPopup;
using ELLEDEX.UI.Ingame.Smartphone;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class SmartphoneAppPopup : InfoPopUpBase
    {
        [SerializeField]
        private Image m_imgSmartphoneAppIcon = null;

        [SerializeField]
        private TextMeshProUGUI m_txtSmartphoneAppName = null;

        [SerializeField]
        private TextMeshProUGUI m_txtSmartphoneAppType = null;

        [SerializeField]
        private TextMeshProUGUI m_txtSmartphoneAppDescription = null;

        /// <summary>
        /// Filled in the same order as the OnPopUpQueueChanged requests it pairs with.
        /// </summary>
        private Queue<SmartphoneScreenDataSO> m_queueAppScreenData = new Queue<SmartphoneScreenDataSO>();

        public override PopUpPriority ePopupPriority
        {
            get { return PopUpPriority.SmartphoneApp; }
        }

        protected override void Start()
        {
            SmartphoneUI.OnSmartphoneAppUnlocked += OnSmartphoneAppUnlocked;
        }

        private void OnSmartphoneAppUnlocked(SmartphoneScreenDataSO _appScreenDataSO, SmartphoneSaveData _saveDataP1, SmartphoneSaveData _saveDataP2)
        {
            // An unlock with no data, an empty name, or bSkipUnlockedPopup set adds nothing and
            // raises no event.
            if(_appScreenDataSO == null || string.IsNullOrEmpty(_appScreenDataSO.strGetName()) || _appScreenDataSO.bSkipUnlockedPopup)
            {
                return;
            }

            m_queueAppScreenData.Enqueue(_appScreenDataSO);
            OnPopUpQueueChanged?.Invoke(this);
        }

        internal override void TrySetActive()
        {
            // With no stored data, the base activation is never reached.
            if (m_queueAppScreenData.Count == 0)
            {
                return;
            }

            SetPopUpInfo(m_queueAppScreenData.Dequeue());
            base.TrySetActive();
        }

        private void SetPopUpInfo(SmartphoneScreenDataSO _appScreenDataSO)
        {
            m_imgSmartphoneAppIcon.sprite = _appScreenDataSO.Icon;
            m_txtSmartphoneAppName.text = _appScreenDataSO.strGetName();
            m_txtSmartphoneAppType.text = _appScreenDataSO.strGetType();
            m_txtSmartphoneAppDescription.text = _appScreenDataSO.strGetDescription();
        }

        private void OnDestroy()
        {
            SmartphoneUI.OnSmartphoneAppUnlocked -= OnSmartphoneAppUnlocked;
        }
    }
}
