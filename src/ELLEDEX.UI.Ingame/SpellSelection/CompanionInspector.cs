/*
 * Shows the icon of a player's current companion and lets the player release that companion by
 * holding an input while hovering it. SetPlayer picks the player, reads the current companion from
 * EntityPossessionManager and subscribes to companion changes, ignoring changes for other players.
 * SetCompanion loads the companion's UI display data through Addressables, falling back to a
 * generic entry when the reference is missing or invalid, and blocks until the load finishes.
 * UnloadCompanion clears the icon, releases the handle and closes the tooltip if the pointer is
 * still over the slot; OnDestroy calls it too.
 */
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameConstants;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.SmartTooltips;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using LB_Utility.Unity;
using LB_Utility.Unity.Extensions;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class CompanionInspector : MonoBehaviour, IUiInputReceiver
    {
        [SerializeField]
        private CanvasGroup m_canvasGroup = null;
        [SerializeField]
        private Selectable m_selectable = null;
        [SerializeField]
        private Image m_imgIcon = null;
        [SerializeField]
        private CustomLocalizedString m_tooltipInfoText = null;
        [SerializeField]
        private UIInputHintDataSO m_releaseCompanionInputSO = null;

        /// <summary>
        /// Kept so the load can be released before the next load or on unload; a default handle
        /// reports IsValid as false, so the first release is skipped.
        /// </summary>
        private UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<LB_Utility.Unity.UIDisplayDataContainer_SO> m_displayDataHandle;
        /// <summary>
        /// Null means nothing is shown and hovering does nothing.
        /// </summary>
        private UIDisplayDataContainer_SO m_uiDisplayData;

        private int m_iPlayerId;

        private void OnDestroy()
        {
            // The static event is unsubscribed so a destroyed inspector is not called back.
            PlayerEntityController.OnPlayerCompanionChanged -= OnPlayerCompanionChanged;

            UnloadCompanion();
        }

        private void Awake()
        {
            m_selectable.OnPointerEntered += OnPointerEntered;
            m_selectable.OnPointerExited += OnPointerExited;
        }

        public void SetPlayer(int _iPlayer)
        {
            m_iPlayerId = _iPlayer;

            var playerEntityController = EntityPossessionManager.Instance.GetPlayerController(m_iPlayerId);
            // A missing controller yields null, which sends SetCompanion to UnloadCompanion and
            // clears the slot.
            SetCompanion(playerEntityController?.CompanionDataSheet);

            PlayerEntityController.OnPlayerCompanionChanged += OnPlayerCompanionChanged;
        }

        private void OnPlayerCompanionChanged(int _iPlayer, EntityDataSheet _companionDataSheet)
        {
            if (_iPlayer != m_iPlayerId) { return; }

            SetCompanion(_companionDataSheet);
        }

        public void SetCompanion(EntityDataSheet _companionDataSheet)
        {
            if (_companionDataSheet != null)
            {
                var displayDataRef = _companionDataSheet.UIDisplayDataRef;
                if (displayDataRef == null || !displayDataRef.RuntimeKeyIsValid())
                {
                    // Companions without a usable reference fall back to the generic display data
                    // from the entity constants.
                    displayDataRef = GameConstants.GameConstants.Instance.EntityConstants.GenericFallbackUiDisplayDataRef;
                }
                if (displayDataRef != null && displayDataRef.RuntimeKeyIsValid())
                {
                    // The previous handle is released before being overwritten so its asset is not
                    // left loaded.
                    if (m_displayDataHandle.IsValid())
                    {
                        UnityEngine.AddressableAssets.Addressables.Release(m_displayDataHandle);
                    }
                    m_displayDataHandle = displayDataRef.LoadAssetAsync();
                    // WaitForCompletion blocks until the asset is loaded, so the icon can be set
                    // in the same call.
                    m_uiDisplayData = m_displayDataHandle.WaitForCompletion();
                }

                // If neither reference is valid, m_uiDisplayData keeps whatever was loaded before,
                // and so does the icon.
                m_imgIcon.sprite = m_uiDisplayData?.Icon;
                m_imgIcon.gameObject.SetActive(true);
                m_canvasGroup.SetInteractable(true);
            }
            else
            {
                UnloadCompanion();
            }
        }

        public void UnloadCompanion()
        {
            if (m_imgIcon != null)
            {
                m_imgIcon.sprite = null;
            }

            m_uiDisplayData = null;

            m_imgIcon.gameObject.SetActive(false);

            if (m_displayDataHandle.IsValid())
            {
                UnityEngine.AddressableAssets.Addressables.Release(m_displayDataHandle);
            }

            m_canvasGroup.SetInteractable(false);
            
            // Removes the tooltip and input receiver that were set up for the companion being
            // unloaded.
            if (m_selectable.isPointerInside)
            {
                OnPointerExited();
            }
        }

        private void OnPointerEntered()
        {
            if (m_uiDisplayData == null)
                return;

            SmartTooltipUI.Instance.ShowUiDisplayDataTooltip(m_uiDisplayData, m_tooltipInfoText.strGetLocalizedText(), new[] { m_releaseCompanionInputSO });

            UIManager.Instance.AddActiveInputReceiver(this);
        }

        private void OnPointerExited()
        {
            SmartTooltipUI.Instance.Hide();
            UIManager.Instance.RemoveActiveInputReceiver(this);
        }

        public bool bHandleUiInput(Player _reUiPlayer)
        {
            UIManager UiManager = UIManager.Instance;

            if (!UiManager.bButtonDown(m_releaseCompanionInputSO))
                return false;

            UiManager.StartExternalHoldInput(m_releaseCompanionInputSO,
                SmartTooltipUI.Instance.SetInputHintHoldProgress,
                CompleteHoldInput,
                OnFinishHoldInput,
                () => m_selectable.isPointerInside);

            return true;
        }

        private void CompleteHoldInput()
        {
            // The slot is not refreshed here; it updates only when OnPlayerCompanionChanged or
            // SetCompanion runs.
            EntityPossessionManager.Instance.GetPlayerController(m_iPlayerId).ReleaseEntityCompanion();
            OnFinishHoldInput();
        }

        private void OnFinishHoldInput()
        {
            SmartTooltipUI.Instance.SetInputHintHoldProgress(0F);
        }
    }
}
