// Stand-in for the game's dungeon generation, which builds a dungeon's floors from a seed and loads their scenes: it
// starts a run with the seed it is given (telling the seed to its listeners; the players start it with the artifacts
// they keep), enters the floors it is handed (with the run's clock going), finishes or abandons the run (the players'
// artifacts are lost), and is destroyed with the dungeon.
using System;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameState;
using ELLEDEX.StatTrackingSystem;
using LB_Utility.Singletons;
using LB_Utility.Unity.EventManager;
using Rewired;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    public class DungeonGenerationManager : MonoBehaviourSingleton<DungeonGenerationManager>
    {
        public static bool s_bEnableBossRush = false;

        /// <summary>
        /// Whether the current (or last) run was abandoned by the players.
        /// </summary>
        public static bool s_bRunAbandoned
        {
            get; private set;
        }

        /// <summary>
        /// Whether the current (or last) run was started with all dungeon modifiers on.
        /// </summary>
        public static bool s_bAllModifiersActive
        {
            get; private set;
        }

        /// <summary>
        /// The time spent in the current (or last) run.
        /// </summary>
        public static DungeonClock DungeonClock
        {
            get; private set;
        } = new DungeonClock();

        /// <summary>
        /// The floor the players are on.
        /// </summary>
        public DungeonFloorData FloorData
        {
            get; private set;
        }

        private void Awake()
        {
            CreateInstance();
        }

        private void Update()
        {
            DungeonClock.Tick(Time.deltaTime);
        }

        /// <summary>
        /// Starts a run: the dungeon is laid out from the seed and the players wait for its first floor.
        /// </summary>
        public static void GenerateDungeon(string _strVisualSeed)
        {
            if (Instance == null)
            {
                new GameObject("Dungeon").AddComponent<DungeonGenerationManager>();
            }
            s_bRunAbandoned = false;
            s_bAllModifiersActive = DungeonDifficultyHandler.Instance != null && DungeonDifficultyHandler.Instance.bAllModifiersActive;
            DungeonClock = new DungeonClock();
            Instance.FloorData = null;

            GameStateManager.SetGameState(GameStateManager.GameState.DungeonGeneration);
            StatTracker.Instance?.StartTracking();
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                EntityPossessionManager.Instance.GetPlayerController(i).PlayerArtifactData.LoadRunArtifacts();
            }
            UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new OnDungeonGenerationSeedChanged(_strVisualSeed));
        }

        /// <summary>
        /// The players enter the floor: the clock runs and the floor's listeners are told.
        /// </summary>
        public void EnterFloor(DungeonFloorData _floorData, bool _bShowFloorEnteredPopup)
        {
            FloorData = _floorData;
            DungeonClock.Start();
            GameStateManager.SetGameState(GameStateManager.GameState.Dungeon);
            UnityEventManager<DungeonEvent>.Instance.TriggerEvent(new DungeonFloorEnteredEvent(_floorData.strFloorName, _bShowFloorEnteredPopup));
        }

        /// <summary>
        /// The players have beaten the last floor: the clock stops and the run's listeners are told.
        /// </summary>
        public void FinishRun()
        {
            DungeonClock.Stop();
            UnityEventManager<DungeonEvent>.Instance.TriggerEvent(new DungeonFinishedEvent());
        }

        public static void AbandonRun()
        {
            s_bRunAbandoned = true;
            DungeonClock.Stop();
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                EntityPossessionManager.Instance.GetPlayerController(i).PlayerArtifactData.ClearArtifacts();
            }
            GameStateManager.SetGameState(GameStateManager.GameState.LeavingDungeon);
        }

        /// <summary>
        /// Unloads the dungeon; _onDestroyed is called when it is gone.
        /// </summary>
        public void DestroyDungeon(Action _onDestroyed)
        {
            DungeonClock.Stop();
            Destroy(gameObject);
            _onDestroyed?.Invoke();
        }
    }
}
