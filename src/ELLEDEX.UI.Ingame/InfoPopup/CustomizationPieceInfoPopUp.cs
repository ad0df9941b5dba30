/*
 * Shows the name and icon of each newly unlocked non-default customization piece.
 * ProgressionSaveData reports unlocks, and each one is queued. TrySetActive loads the icon of the
 * front piece for player one's body type through Addressables and activates the popup only once
 * that load completes. m_handle also acts as a busy flag: no new load starts while it is valid,
 * and it is released when the popup leaves the queue or the component is destroyed. The popup is
 * held back while a dungeon generation manager exists.
 */
#nullable enable
using System.Collections.Generic;
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities;
using ELLEDEX.PlayerProgression;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.InfoPopup {
    public partial class CustomizationPieceInfoPopUp : InfoPopUpBase {
        [SerializeField] private TextMeshProUGUI m_txtPieceName = null!;
        [SerializeField] private Image m_imgIcon = null!;
        
        /// <summary>
        /// Unlocked pieces awaiting display. The front entry stays queued until its icon has
        /// loaded.
        /// </summary>
        private Queue<CharacterCustomizationItemVariant_SO> m_queueUnlocks = new Queue<CharacterCustomizationItemVariant_SO>();
        /// <summary>
        /// Handle of the icon that is loading or already loaded. m_imgIcon uses its sprite until
        /// the handle is released.
        /// </summary>
        private AsyncOperationHandle<Sprite> m_handle;

        public override PopUpPriority ePopupPriority => PopUpPriority.CustomizationPiece;

        protected override void Awake() {
            base.Awake();
            ProgressionSaveData.OnNonDefaultCustomizationPieceUnlocked += OnNonDefaultCustomizationPieceUnlocked;
        }

        private void OnDestroy() {
            ProgressionSaveData.OnNonDefaultCustomizationPieceUnlocked -= OnNonDefaultCustomizationPieceUnlocked;
            
            if (m_handle.IsValid()) {
                Addressables.Release(m_handle);
            }
        }

        internal override bool bCanSetActive() {
            // Don't show when on a dungeon floor.
            return base.bCanSetActive() && DungeonGenerationManager.Instance == null;
        }

        internal override void TrySetActive() {
            // A valid handle means a load is still running or a popup is still using its icon, so
            // a repeated call does nothing.
            if (m_queueUnlocks.Count == 0 || m_handle.IsValid()) {
                return;
            }
            // The icon depends on player one's body type, so the same piece can show different
            // sprites.
            AssetReferenceSprite imgRef = m_queueUnlocks.Peek().GetIconRef(PlayerEntitySpawner.Instance.PlayerOneCharacterConfig.BodyTypeData.eBodyType);
            m_handle = Addressables.LoadAssetAsync<Sprite>(imgRef);

            m_handle.Completed += (_handle) => {
                // The queue was cleared by skipping this popup type while the icon was loading.
                if (m_queueUnlocks.Count == 0) {
                    Addressables.Release(m_handle);
                    return;
                }
                // A failure while filling in the data is logged, and the popup is still activated
                // afterward.
                try {
                    SetPopUpData(m_queueUnlocks.Dequeue().strDisplayName, _handle.Result);
                }
                catch (System.Exception e) {
                    Debug.LogException(e);
                }

                base.TrySetActive();
            };
        }
        
        internal override void OnPopupRemovedFromQueue() {
            if (m_handle.IsValid()) {
                Addressables.Release(m_handle);
            }
        }

        private void OnNonDefaultCustomizationPieceUnlocked(CharacterCustomizationItemVariant_SO _itemVariantSO) {
            m_queueUnlocks.Enqueue(_itemVariantSO);
            OnPopUpQueueChanged?.Invoke(this);
        }

        private void SetPopUpData(string _strName, Sprite _icon) {
            m_txtPieceName.text = _strName;
            m_imgIcon.sprite = _icon;
        }

        internal override void OnPopupOfTypeSkipped() {
            m_queueUnlocks.Clear();
        }
    }
}
