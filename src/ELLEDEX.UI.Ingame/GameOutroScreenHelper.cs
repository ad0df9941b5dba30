/*
 * Drives the end-of-game screen. On Start it fills the lifetime stats UI with the tracked lifetime
 * stats and player one's name, shows it, and points the rotation handler at player one's model. It
 * then places and configures the character models for a single-player or coop run. When the stats
 * UI hides, rotation input is turned off, the handler unsubscribes itself, and the static
 * OnHideLifetimeStats event is raised for other listeners. OnDestroy clears that event.
 */
using System;
using ELLEDEX.CharacterCreation.Character;
using ELLEDEX.Entities;
using ELLEDEX.GameState;
using ELLEDEX.SaveLoad;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Miscellaneous.LifetimeStats;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    public class GameOutroScreenHelper : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField]
        private LifetimeStatsUI m_lifetimeStatsUI;
        [SerializeField]
        private UiTransformRotationHandler m_characterRotationHandler;

        [SerializeField]
        private CustomizableCharacter m_characterP1;

        [SerializeField]
        private CustomizableCharacter m_characterP2;

        [SerializeField]
        private Transform m_tCharacterAnchorSinglePlayerP1;

        [SerializeField]
        private Transform m_tCharacterAnchorCoopP1;
        #endregion

        #region Public Fields
        public static event Action OnHideLifetimeStats;
        #endregion

        #region MonoBehaviour Methods
        private void OnDestroy()
        {
            // Assigning null inside the declaring class drops every subscriber, including ones
            // from other objects, so the next outro screen starts with none.
            OnHideLifetimeStats = null;
        }

        private void Start()
        {
            ShowLifetimeStats();
            LoadCharacters();
        }

        #endregion

        #region Show Results
        private void ShowLifetimeStats()
        {
            // The name shown is player one's (index 0), in coop as well.
            m_lifetimeStatsUI.LoadStatValues(StatTracker.Instance.LifeTimeStats, SaveLoadManager.strGetPlayerCharacterName(0));

            m_lifetimeStatsUI.Show();
            // The hide handler is attached after Show returns.
            m_lifetimeStatsUI.OnHide += LifetimeStatsHidden;

            m_characterRotationHandler.SetTarget(m_characterP1.transform);
            m_characterRotationHandler.EnableInputs();
        }

        #endregion

        #region Load Characters
        private void LoadCharacters()
        {
            bool bCoop = GameStateManager.bPlayingCoop;
            // Only player one is reparented to the mode-specific anchor; player two keeps its
            // scene placement.
            Transform parentTransform = bCoop ? m_tCharacterAnchorCoopP1 : m_tCharacterAnchorSinglePlayerP1;

            // worldPositionStays false keeps the model's local position, rotation and scale
            // relative to the new anchor.
            m_characterP1.transform.SetParent(parentTransform, false);
            m_characterP1.LoadConfiguration(PlayerEntitySpawner.Instance.PlayerOneCharacterConfig);

            // Player two is hidden in single player, and its configuration is loaded only in coop.
            m_characterP2.gameObject.SetActive(bCoop);
            if (bCoop)
            {
                m_characterP2.LoadConfiguration(PlayerEntitySpawner.Instance.PlayerTwoCharacterConfig);
            }
        }
        #endregion

        #region Events
        private void LifetimeStatsHidden()
        {
            m_characterRotationHandler.DisableInputs();
            // One-shot: the handler unsubscribes itself, so a later hide does not raise the event
            // again.
            m_lifetimeStatsUI.OnHide -= LifetimeStatsHidden;
            OnHideLifetimeStats?.Invoke();
        }
        #endregion
    }
}
