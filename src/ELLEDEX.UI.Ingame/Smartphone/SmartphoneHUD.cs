/*
 * Shows one player's favourite smartphone apps on the HUD and opens that player's smartphone when
 * the HUD is clicked. Awake subscribes to the static SmartphoneUI events and registers a mouse
 * dependency with UIManager, and OnDestroy undoes both. Each handler keeps to the player in
 * m_iPlayerId and redraws the slots from the save data it receives. OnHudClicked does nothing
 * until OnSmartphoneUIInitialized has supplied a SmartphoneUI whose iPlayerId matches.
 */
using ELLEDEX.UI.Core;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.Smartphone
{
    public class SmartphoneHUD : MonoBehaviour
    {
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField][Min(0)] private int m_iPlayerId = 0;

        /// <summary>
        /// Slot i always shows favourite entry i of the save data, so the order here is the
        /// favourite order.
        /// </summary>
        [SerializeField] private SmartphoneAppSlot[] m_arFavouriteAppSlots;

        private SmartphoneUI m_smartphoneUI;

        private void OnDestroy()
        {
            SmartphoneUI.OnAppSaveDataLoaded -= OnAppSaveDataLoaded;
            SmartphoneUI.OnFavouriteAppSlotsChanged -= OnFavouriteAppSlotsChanged;
            SmartphoneUI.OnSmartphoneAppUnlocked -= OnSmartphoneAppUnlocked;
            SmartphoneUI.OnSmartphoneUIInitialized -= OnSmartphoneUIInitialized;
            UIManager.Instance.RemovePlayerMouseDependency(this);
        }

        void Awake()
        {
            SmartphoneUI.OnAppSaveDataLoaded += OnAppSaveDataLoaded;
            SmartphoneUI.OnFavouriteAppSlotsChanged += OnFavouriteAppSlotsChanged;
            SmartphoneUI.OnSmartphoneAppUnlocked += OnSmartphoneAppUnlocked;
            SmartphoneUI.OnSmartphoneUIInitialized += OnSmartphoneUIInitialized;
            UIManager.Instance.AddPlayerMouseDependency(this);
        }

        private void OnSmartphoneUIInitialized(SmartphoneUI _smartphoneUI)
        {
            if(_smartphoneUI.iPlayerId == m_iPlayerId){
                m_smartphoneUI = _smartphoneUI;
            }
        }

        private void OnAppSaveDataLoaded(SmartphoneSaveData _saveData, int _iPlayer)
        {
            if (_iPlayer != m_iPlayerId)
                return;

            UpdateAppSlots(_saveData);
            // Removes itself after this player's first load, so later load events no longer reach
            // this HUD; the later removal in OnDestroy is then a no-op.
            SmartphoneUI.OnAppSaveDataLoaded -= OnAppSaveDataLoaded;
        }

        private void OnSmartphoneAppUnlocked(SmartphoneScreenDataSO _appScreenDataSO, SmartphoneSaveData _saveDataP1, SmartphoneSaveData _saveDataP2)
        {
            // Any id other than 0 reads player two's data; for example, both 1 and 3 get
            // _saveDataP2.
            SmartphoneSaveData saveData = (m_iPlayerId == 0 ? _saveDataP1 : _saveDataP2);
            UpdateAppSlots(saveData);
        }

        private void OnFavouriteAppSlotsChanged(SmartphoneSaveData _saveData, int _iPlayer)
        {
            if (_iPlayer != m_iPlayerId)
                return;

            UpdateAppSlots(_saveData);
        }
        
        private void UpdateAppSlots(SmartphoneSaveData _saveData)
        {
            for (int i = 0; i < m_arFavouriteAppSlots.Length; i++)
            {
                // GetSmartphoneScreenDataDelegate turns the stored app value into the screen data
                // that the slot displays.
                m_arFavouriteAppSlots[i].SetData(SmartphoneUI.GetSmartphoneScreenDataDelegate(_saveData.m_arFavouriteApps[i]));
            }            
        }

        public void OnHudClicked()
        {
            if (m_smartphoneUI != null)
                m_smartphoneUI.Show();
        }
    }
}
