/*
 * Shows the dungeon generation seed in a text label, and only while a campaign is being played.
 * Awake hides the object and subscribes to game state changes and to the core scene initializer.
 * Once the core scene is initialized, the component listens for seed-change events and formats
 * each visual seed with an optional "Seed: " prefix and an optional suffix. The flag
 * m_bAddedCoreSceneListener marks that an initializer listener is pending, so a return to the main
 * menu re-registers only when none is pending. OnDestroy removes both subscriptions.
 */
using UnityEngine;
using TMPro;
using LB_Utility.Unity;
using ELLEDEX.GameState;
using LB_Utility.Unity.EventManager;
using LB_Utility.Singletons;

namespace ELLEDEX.UI.Ingame
{
    public class DungeonSeedDisplay : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtSeed;

        [SerializeField, Tooltip("If true, \"Seed:\" will be prepended to the actual Seed.")]
        private bool m_bPrependSeedText;

        [SerializeField]
        private bool m_bAppendSuffix;

        [SerializeField]
        private string m_strAppendSuffix;

        /// <summary>
        /// Inspector-time sample of the formatted text, rebuilt by OnValidate from the current
        /// prefix and suffix settings.
        /// </summary>
        private string m_strPreview;

        /// <summary>
        /// True from registering with the core scene initializer until its callback runs; it blocks
        /// a second registration on a MainMenu state change.
        /// </summary>
        private bool m_bAddedCoreSceneListener;

        #region MonoBehaviour Functions
        private void OnValidate()
        {
            // Example: with the prefix enabled and the suffix enabled as "!", the preview becomes
            // "Seed: ABCD!".
            m_strPreview = strGetSeedText("ABCD");
        }

        private void OnDestroy()
        {
            GameStateManager.OnGameStateChanged -= OnGameStateChanged;

            // The event manager instance is checked for null before removal, so teardown without
            // one skips that step.
            if (UnityEventManager<GeneralGameEvent>.Instance != null)
            {
                UnityEventManager<GeneralGameEvent>.Instance.RemoveListener<OnDungeonGenerationSeedChanged>(OnDungeonSeedChanged);
            }
        }

        private void Awake()
        {
            // The flag is set before registering, so a MainMenu change arriving before the
            // callback does not add a second listener.
            m_bAddedCoreSceneListener = true;
            OrderedInitializer<CoreSceneInitializer>.AddInitializedListener(OnCoreSceneInitialized);
            GameStateManager.OnGameStateChanged += OnGameStateChanged;
            // The static event subscription is not affected by deactivation, so OnGameStateChanged
            // can still turn the object back on for PlayingCampaign.
            gameObject.SetActive(false);
        }
        #endregion

        #region DungeonSeed Display Methods
        private void OnGameStateChanged(GameStateManager.GameState _eGameState)
        {
            // the core scene reloads, therefore we need to register it here again.
            if (_eGameState == GameStateManager.GameState.MainMenu && !m_bAddedCoreSceneListener)
            {
                m_bAddedCoreSceneListener = true;
                OrderedInitializer<CoreSceneInitializer>.AddInitializedListener(OnCoreSceneInitialized);
            }

            // we only want to show this display while actually playing the game.
            gameObject.SetActive(_eGameState == GameStateManager.GameState.PlayingCampaign);
        }

        /// <summary>
        /// Only register to dungeon generation changes when core scene is initialized.
        /// </summary>
        private void OnCoreSceneInitialized()
        {
            // Clearing the flag lets the next MainMenu state register again for the reloaded core
            // scene.
            m_bAddedCoreSceneListener = false;
            if (UnityEventManager<GeneralGameEvent>.Instance != null)
            {
                UnityEventManager<GeneralGameEvent>.Instance.AddListener<OnDungeonGenerationSeedChanged>(OnDungeonSeedChanged);
            }
        }

        private void OnDungeonSeedChanged(OnDungeonGenerationSeedChanged _event)
        {
            // Each event replaces the whole label text.
            m_txtSeed.text = strGetSeedText(_event.m_strVisualSeed);
        }

        /// <summary>
        /// Create displayed <see cref="string"/> representation of the seed with either prefix or suffix.
        /// </summary>
        private string strGetSeedText(string _strVisualSeed)
        {
            // A null seed becomes empty in both branches: "Seed: " with the prefix, "" without it.
            // Example: "K3F9" with the prefix gives "Seed: K3F9".
            string strResult = m_bPrependSeedText
                                ? $"Seed: {_strVisualSeed}"
                                : _strVisualSeed ?? string.Empty;

            if (m_bAppendSuffix)
            {
                // The suffix is appended as is, with no separator; a null suffix adds nothing.
                strResult += m_strAppendSuffix;
            }

            return strResult;
        }
        #endregion
    }
}
