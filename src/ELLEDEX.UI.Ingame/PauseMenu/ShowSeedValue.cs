/*
 * Shows the current dungeon generation seed in a text label. The text is updated from seed-changed
 * events received after Start, so it keeps its initial text until the first event arrives. If no
 * event manager exists at Start, nothing is subscribed. The listener is removed on destroy.
 */
using UnityEngine;
using TMPro;
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;


namespace ELLEDEX.UI.Ingame.PauseMenu
{
    public class ShowSeedValue : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_currentSeedText = null;

        // Start is called before the first frame update
        void Start()
        {
            if (UnityEventManager<GeneralGameEvent>.Instance != null)
            {
                UnityEventManager<GeneralGameEvent>.Instance.AddListener<OnDungeonGenerationSeedChanged>(DungeonGenerationSeedChanged);
            }
        }

        private void DungeonGenerationSeedChanged(OnDungeonGenerationSeedChanged _event)
        {
            // The visual seed is appended with no space, for example "Current Seed:" followed by
            // the seed string.
            m_currentSeedText.text = "Current Seed:" + _event.m_strVisualSeed;
        }

        private void OnDestroy()
        {
            if (UnityEventManager<GeneralGameEvent>.Instance != null)
            {
                UnityEventManager<GeneralGameEvent>.Instance.RemoveListener<OnDungeonGenerationSeedChanged>(DungeonGenerationSeedChanged);
            }
        }
    }
}
