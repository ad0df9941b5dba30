/*
 * Input hint for viewing artifacts. It is shown only while player 1, or player 2 in co-op, has
 * active artifacts, and its icon shows the input that opens the spell organizer. That input is the
 * shortcut of the favourite slot holding the organizer in player 1's smartphone data, or the
 * general smartphone input otherwise. Subscriptions to smartphone, co-op and artifact events start
 * in Initialize and are removed in OnDestroy.
 */
using LB_Utility.Unity;
using LB_Utility.Unity.EventManager;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameState;
using ELLEDEX.UI.Ingame.Smartphone;
using NullSave;
using Rewired;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class ViewArtefactsInputHint : MonoBehaviour
    {
        #region Fields and Properties
        [SerializeField]
        private ReIconedImageAction m_reiconed;

        /// <summary>
        /// One action per favourite app slot, matched by slot index in iGetInputId.
        /// </summary>
        [ActionIdProperty(typeof(RewiredConsts.Actions))]
        [SerializeField]
        private int[] m_arAppShortcuts;

        /// <summary>
        /// Fallback action, used when the spell organizer is not a favourite or player 1 has no
        /// smartphone data.
        /// </summary>
        [ActionIdProperty(typeof(RewiredConsts.Actions))]
        [SerializeField]
        private int m_iSmartphoneInput;
        #endregion

        #region Unity Callbacks
        private void OnDestroy()
        {
            SmartphoneUI.OnFavouriteAppSlotsChanged -= OnFavouriteAppSlotsChanged;
            SmartphoneUI.OnSmartphoneAppUnlocked -= OnSmartphoneAppUnlocked;
            GameStateManager.OnCoopModeChanged -= OnCoopModeChanged;
            // The null-conditional calls allow for the event manager instance already being null
            // during teardown.
            UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerArtifactsChangedEvent>(OnPlayerArtifactsChanged);
            UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerArtifactsClearedEvent>(OnArtifactsCleared);
        }
        private void Awake()
        {
            // Initialize runs as a listener of the CoreSceneInitializer ordered initializer
            // instead of directly in Awake.
            OrderedInitializer<CoreSceneInitializer>.AddInitializedListener(Initialize);
        }
        private void Initialize()
        {
            UpdateInputActionId();
            SmartphoneUI.OnFavouriteAppSlotsChanged += OnFavouriteAppSlotsChanged;
            SmartphoneUI.OnSmartphoneAppUnlocked += OnSmartphoneAppUnlocked;
            GameState.GameStateManager.OnCoopModeChanged += OnCoopModeChanged;
            UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerArtifactsChangedEvent>(OnPlayerArtifactsChanged);
            UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerArtifactsClearedEvent>(OnArtifactsCleared);
            UpdateActiveState();
        }
        #endregion

        #region Event Callbacks
        private void OnSmartphoneAppUnlocked(SmartphoneScreenDataSO _appScreenData, SmartphoneSaveData _saveDataP1, SmartphoneSaveData _saveDataP2)
        {
            UpdateInputActionId();
        }
        private void OnFavouriteAppSlotsChanged(SmartphoneSaveData _saveData, int _iPlayer)
        {
            // Only player 1's favourites feed the hint, so changes for other players are ignored.
            if (_iPlayer > 0)
                return;
            UpdateInputActionId();
        }
        private void UpdateInputActionId()
        {
            m_reiconed.SetAction(iGetInputId());
        }
        private int iGetInputId()
        {
            SmartphoneSaveData saveDataP1 = SmartphoneUI.SmartphoneSaveDataP1;
            if (saveDataP1 == null)
                return m_iSmartphoneInput;
            // Example: if the organizer is in favourite slot 2, m_arAppShortcuts[2] is used; the
            // first matching slot wins.
            for (int i = 0; i < saveDataP1.m_arFavouriteApps.Length; i++)
            {
                SmartphoneApp favApp = saveDataP1.m_arFavouriteApps[i];
                if (favApp != SmartphoneApp.SpellOrganizer)
                    continue;

                return m_arAppShortcuts[i];
            }
            return m_iSmartphoneInput;
        }

        private void OnCoopModeChanged(bool _bCoopModeEnabled)
        {
            UpdateActiveState();
        }
        private void OnArtifactsCleared(PlayerArtifactsClearedEvent _event)
        {
            // Events for players other than player 1 matter only in co-op.
            if (_event.m_iPlayerId != 0 && !GameStateManager.bPlayingCoop)
                return;

            UpdateActiveState();
        }
        private void OnPlayerArtifactsChanged(PlayerArtifactsChangedEvent _event)
        {
            if (_event.m_iPlayerId != 0 && !GameStateManager.bPlayingCoop)
                return;

            UpdateActiveState();
        }
        #endregion

        #region Internals
        private void UpdateActiveState()
        {
            // Deactivates the whole object. The subscriptions are not tied to the enabled state,
            // so later events can show it again.
            gameObject.SetActive(bShouldBeActive());
        }
        private bool bShouldBeActive()
        {
            const int iP1Id = 0;
            const int iP2Id = 1;
            EntityPossessionManager possessionManager = EntityPossessionManager.Instance;

            PlayerEntityController p1 = possessionManager.GetPlayerController(iP1Id);
            // Player 1's active artifacts alone are enough; player 2 is checked only in co-op.
            if (p1.PlayerArtifactData.m_liActiveArtifacts.Count > 0)
                return true;

            if (!GameStateManager.bPlayingCoop)
                return false;

            PlayerEntityController p2 = possessionManager.GetPlayerController(iP2Id);
            return p2.PlayerArtifactData.m_liActiveArtifacts.Count > 0;
        }
        #endregion
    }
}
