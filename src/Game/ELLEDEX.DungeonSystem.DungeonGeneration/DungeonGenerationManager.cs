// Stand-in for the game's dungeon generation, which builds a dungeon's floors from a seed: it starts a run with the
// seed it is given (telling the seed to its listeners) and ends it when the run is abandoned.
using ELLEDEX.GameState;
using ELLEDEX.StatTrackingSystem;
using LB_Utility.Unity.EventManager;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    public static class DungeonGenerationManager
    {
        public static bool s_bEnableBossRush = false;

        public static void GenerateDungeon(string _strVisualSeed)
        {
            GameStateManager.SetGameState(GameStateManager.GameState.DungeonGeneration);
            StatTracker.Instance?.StartTracking();
            UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new OnDungeonGenerationSeedChanged(_strVisualSeed));
        }

        public static void AbandonRun()
        {
            GameStateManager.SetGameState(GameStateManager.GameState.LeavingDungeon);
        }
    }
}
