/*
 * Shows the icon of the player's imprinted artifact and lets the player clear the imprint by
 * holding an input while hovering it. SetPlayer and SetData must run before use. SetData reads the
 * imprint from PlayerArtifactData, hiding the icon and disabling interaction when there is none.
 * Hovering an imprinted slot shows a tooltip and registers this object as an input receiver.
 * bHandleUiInput then starts a hold whose progress drives the tooltip hint; when the hold
 * completes, the imprint is cleared and the display refreshed.
 */
using LB_Utility.Maths;
using LB_Utility.Unity.Extensions;
using ELLEDEX.Artifacts;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.SmartTooltips;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class ArtifactImprintInspector : MonoBehaviour, IUiInputReceiver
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
        private UIInputHintDataSO m_clearImprintInputSO = null;

        private PlayerArtifactData m_playerArtifactData = null;
        private IAbilityArtifact m_imprintedArtifact = null;
        /// <summary>
        /// Passed to ClearImprintedArtifact; stays 0 until SetPlayer is called.
        /// </summary>
        private int m_iPlayerId;


        private void Awake()
        {
            m_selectable.OnPointerEntered += OnPointerEntered;
            m_selectable.OnPointerExited += OnPointerExited;
        }

        internal void SetPlayer(int _iPlayer)
        {
            m_iPlayerId = _iPlayer;
        }

        internal void SetData(PlayerArtifactData _playerArtifactData)
        {
            m_playerArtifactData = _playerArtifactData;

            UpdateImprintedArtifact();
        }

        private void UpdateImprintedArtifact()
        {
            m_imprintedArtifact = m_playerArtifactData.ImprintedArtifact;

            var bHasImprintedArtifact = m_imprintedArtifact != null;

            m_imgIcon.sprite = m_imprintedArtifact?.Icon;
            // Alpha 0 hides the Image while its GameObject stays active.
            m_imgIcon.canvasRenderer.SetAlpha(bHasImprintedArtifact ? 1F : 0F);
            m_canvasGroup.SetInteractable(bHasImprintedArtifact);
        }

        private void OnPointerEntered()
        {
            // An empty slot shows no tooltip and captures no input.
            if (m_imprintedArtifact == null)
                return;

            SmartTooltipUI.Instance.ShowUiDisplayDataTooltip(m_imprintedArtifact.UIDisplayDataSO, m_tooltipInfoText.strGetLocalizedText(), new[] { m_clearImprintInputSO });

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

            // Returns false, doing nothing else, unless bButtonDown reports the clear input.
            if (!UiManager.bButtonDown(m_clearImprintInputSO))
                return false;

            // Hold progress goes straight to the tooltip's hint bar; the last delegate reports
            // whether the pointer is still over the slot.
            UiManager.StartExternalHoldInput(m_clearImprintInputSO,
                SmartTooltipUI.Instance.SetInputHintHoldProgress,
                CompleteHoldInput,
                OnFinishHoldInput,
                () => m_selectable.isPointerInside);

            return true;
        }

        private void CompleteHoldInput()
        {
            // The data is cleared first so UpdateImprintedArtifact rereads it as empty, hiding the
            // icon and disabling interaction.
            m_playerArtifactData.ClearImprintedArtifact(m_iPlayerId);
            UpdateImprintedArtifact();
            OnFinishHoldInput();
        }

        private void OnFinishHoldInput()
        {
            // Also runs after a completed hold, since CompleteHoldInput calls it, so the hint bar
            // always returns to zero.
            SmartTooltipUI.Instance.SetInputHintHoldProgress(0F);
        }
    }
}
