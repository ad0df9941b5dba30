/*
 * Switches one player's HUD between a smartphone view and a combat view in response to that
 * player's wand toggle events. Activating the wand cuts to the combat group at once and cancels
 * any running fade. Deactivating it fades the combat group out and then fades the smartphone group
 * in. The graphic raycaster, when assigned, follows the smartphone view and is also turned off
 * while the ingame HUD is invisible. Player 0 always registers as a visibility dependency; other
 * players register only while coop mode is on.
 */
using System.Collections;
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using LB_Utility.Unity.Extensions;
using ELLEDEX.Entities;
using ELLEDEX.GameState;
using UnityEngine;
using UnityEngine.UI;


namespace ELLEDEX.UI.Ingame
{
    /// <summary>
    /// Handles visibility of the player specific HUD canvas.
    /// Canvas should be hidden when wand is active to prevent elements eventually
    /// overlapping with targeted enemies, which are highlighted by the "Fresnel" shader.
    /// </summary>
    public class PlayerHUD : IngameHUDCanvas
    {

        // Instanced Variables =====================================================================

        [SerializeField] private int m_iPlayerId = 0;

        [SerializeField] private GraphicRaycaster m_graphicRaycaster = null;

        [SerializeField] private CanvasGroup m_canvasGroupCombatHUD = default;
        [SerializeField] private CanvasGroup m_canvasGroupSmartphoneHUD = default;

        [SerializeField, Min(0)] private float m_fFadeDuration = 0.5f;

        /// <summary>
        /// Holds the running fade so that activating the wand can stop it before it overwrites the
        /// alphas set instantly.
        /// </summary>
        private IEnumerator m_coroFadeOut;

        /// <summary>
        /// Remembered so that a later ingame HUD visibility change re-enables the raycaster only
        /// when the smartphone view is enabled.
        /// </summary>
        private bool m_bSmartphoneHudEnabled;

        // Destruction methods =====================================================================

        private void OnDestroy()
        {
            GameStateManager.OnCoopModeChanged -= OnCoopModeChanged;
        }

        // IngameHUDCanvas Methods =================================================================

        protected override void OnAwake()
        {
            UnityEventManager<PlayerEntityEvent>.Instance.AddListener<PlayerToggleWandEvent>(OnPlayerToggledWand);

            // Starts in the smartphone view: the combat group is hidden and the smartphone group
            // is fully visible, with no fade.
            m_canvasGroupCombatHUD.alpha = 0;
            EnableSmartphoneHUD(true, true);

            if (m_iPlayerId == 0)
            {
                AddVisibilityDependency(this);
            }
            else
            {
                GameStateManager.OnCoopModeChanged += OnCoopModeChanged;
            }

            if(m_graphicRaycaster != null)
            {
                // Subscribed only when a raycaster exists, so the handler below always has one to
                // set.
                IngameHUD.Instance.OnVisualStateChanged += OnIngameHudVisualStateChanged;
            }
        }

        private void OnIngameHudVisualStateChanged(bool _bVisible)
        {
            m_graphicRaycaster.enabled = m_bSmartphoneHudEnabled && _bVisible;
        }

        // Instance Methods ========================================================================

        private void OnCoopModeChanged(bool _bCoopMode)
        {
            if (_bCoopMode)
            {
                AddVisibilityDependency(this);
            }
            else
            {
                RemoveVisibilityDependency(this);
            }
        }

        private void OnPlayerToggledWand(PlayerToggleWandEvent _event)
        {
            // Events for other players are ignored, so each player's HUD reacts only to its own
            // wand.
            if (_event.m_iRePlayer != m_iPlayerId)
            {
                return;
            }

            if (_event.m_bWandActive)
            {
                this.StopCoroutine(ref m_coroFadeOut);
                EnableSmartphoneHUD(false, true);
                m_canvasGroupCombatHUD.alpha = 1;
            }
            else
            {
                // The raycaster is enabled right away, even though the smartphone group is still
                // fading in.
                EnableSmartphoneHUD(true, false);
            }
        }

        private void EnableSmartphoneHUD(bool _bEnable, bool _bInstant)
        {
            m_bSmartphoneHudEnabled = _bEnable;

            if(m_graphicRaycaster != null)
            {
                m_graphicRaycaster.enabled = _bEnable;
            }

            if (_bInstant)
            {
                m_canvasGroupSmartphoneHUD.alpha = _bEnable ? 1 : 0;
            }
            else
            {
                this.StartCoroutine(ref m_coroFadeOut, coroFadeCanvasGroups(m_canvasGroupSmartphoneHUD, m_canvasGroupCombatHUD));
            }
        }

        /// <summary>
        /// Runs two phases back to back, each lasting m_fFadeDuration. With 0.5, the combat group
        /// fades from 1 to 0 over 0.5 s, then the smartphone group fades from 0 to 1 over another
        /// 0.5 s, so the switch takes 1 s. With a duration of 0, both loops are skipped and the
        /// alphas snap to their final values.
        /// </summary>
        private IEnumerator coroFadeCanvasGroups(CanvasGroup _fadeIn, CanvasGroup _fadeOut)
        {
            _fadeOut.alpha = 1;
            _fadeIn.alpha = 0;
            float fTime = 0;

            while (fTime < m_fFadeDuration)
            {
                fTime += Time.deltaTime;

                float fT = fTime / m_fFadeDuration;

                _fadeOut.alpha = Mathf.Lerp(1, 0, fT);

                yield return null;
            }

            _fadeOut.alpha = 0;

            fTime = 0;

            while (fTime < m_fFadeDuration)
            {
                fTime += Time.deltaTime;

                float fT = fTime / m_fFadeDuration;

                _fadeIn.alpha = Mathf.Lerp(0, 1, fT);

                yield return null;
            }

            _fadeIn.alpha = 1;
        }

        //--------------------------------------------------------------------------------------
    }
}
