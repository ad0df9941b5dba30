/*
 * Announces the consumable the player is currently holding. Each valid held-consumable change
 * first clears any pending entry and asks the popup system to cull queued popups of this type, so
 * only the newest consumable is pending. If the consumable has the same guid as the one last
 * shown, the change is then ignored. That guid is recorded when the popup is activated and cleared
 * when it leaves the queue, so picking up the same consumable again after its popup is gone shows
 * it again.
 */
#nullable enable
using System.Collections.Generic;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Consumables;
using ELLEDEX.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.InfoPopup {
    public class ConsumableInfoPopup : InfoPopUpBase {
        
        private readonly Queue<Consumable> m_queueConsumables = new Queue<Consumable>();

        [SerializeField] private Image m_imgConsumableIcon = null!;
        [SerializeField] private TextMeshProUGUI m_txtConsumableName = null!;
        [SerializeField] private TextMeshProUGUI m_txtType = null!;
        [SerializeField] private TextMeshProUGUI m_txtConsumableDescription = null!;

        /// <summary>
        /// Guid of the consumable last displayed. It is null before any display and after the popup
        /// leaves the queue.
        /// </summary>
        private string? m_strLastConsumableGuid;

        public override PopUpPriority ePopupPriority => PopUpPriority.Consumable;

        protected override void Start() {
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerHeldConsumableChangedEvent>(OnConsumableChanged);
        }

        private void OnDestroy() {
            UnityEventManager<PlayerEntityEvent>.Instance?.RemoveListener<PlayerHeldConsumableChangedEvent>(OnConsumableChanged);
        }

        private void OnConsumableChanged(PlayerHeldConsumableChangedEvent _event) {
            // Events with no consumable, with an unnamed consumable, or flagged as happening on
            // possession return here without clearing or culling anything.
            if (_event.m_consumable == null 
                || string.IsNullOrEmpty(_event.m_consumable?.strGetName())
                || _event.m_bOnPossession
            ) {
                return;
            }

            // Clearing and culling happen before the duplicate check, so even a repeated event
            // removes an older pending entry.
            m_queueConsumables.Clear();
            OnCullPopUpQueueOfType?.Invoke(this);
            if (m_strLastConsumableGuid == _event.m_consumable.strGuid) {
                // Sometimes events get triggered without any actual change; these shouldn't lead to a popUp.
                return;
            }
            
            m_queueConsumables.Enqueue(_event.m_consumable);
            OnPopUpQueueChanged?.Invoke(this);
        }

        internal override void TrySetActive() {
            if (m_queueConsumables.Count == 0) {
                return;
            }

            Consumable newConsumable = m_queueConsumables.Dequeue();
            // The guid is recorded at display time rather than at enqueue time, so the duplicate
            // check compares against the consumable that was actually shown.
            m_strLastConsumableGuid = newConsumable.strGuid;
            
            SetPopUpInfo(newConsumable);
            base.TrySetActive();
            
        }

        internal override void OnPopupRemovedFromQueue() {
            m_strLastConsumableGuid = null;
        }

        private void SetPopUpInfo(Consumable _consumable) {
            m_imgConsumableIcon.sprite = _consumable.GetIcon();
            m_txtConsumableName.text = _consumable.strGetName();
            m_txtConsumableDescription.text = _consumable.strGetDescription();
            m_txtType.text = _consumable.strGetShopItemType();
        }
        
        internal override void OnPopupOfTypeSkipped() {
            m_queueConsumables.Clear();
        }
    }
}
