// Stand-in for the game's dungeon generation, which builds a dungeon's floors from a seed and loads their scenes: it
// starts a run of three floors (or the one a test forces) with the seed it is given, logging what it was asked
// (telling the seed to its listeners; the players start it with the artifacts they keep), enters the floors it is
// handed (with the run's clock going) and lays out a few rooms for each, the same rooms for the same seed, with the
// players in the first; it finishes or abandons the run (the players' artifacts are lost), and is destroyed with the
// dungeon. A generation test generates the floors it is handed with the current seed, one a frame, and writes what it
// lays out (rooms, their drops, the floor's boss) to the debug cache.
using System;
using System.Collections.Generic;
using ELLEDEX.DropFramework;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameConstants;
using ELLEDEX.GameState;
using ELLEDEX.SceneManagement;
using ELLEDEX.StatTrackingSystem;
using LB_Utility.Singletons;
using LB_Utility.Unity;
using LB_Utility.Unity.EventManager;
using Rewired;
using ELLEDEX.World;
using UnityEngine;

namespace ELLEDEX.DungeonSystem.DungeonGeneration
{
    public class DungeonGenerationManager : MonoBehaviourSingleton<DungeonGenerationManager>
    {
        /// <summary>
        /// The layer of the rooms' slots on the map.
        /// </summary>
        public const int c_iRoomSlotLayer = 8;
        private const float c_fRoomDistance = 12f;
        private static readonly Vector3 s_v3FirstRoomPosition = new Vector3(0f, 0f, 100f);
        private static readonly string[] s_arFloorNames = { "Crypt", "Catacombs", "Sanctum" };
        private static readonly MapMarkerType[] s_arRoomContents = { MapMarkerType.Encounter, MapMarkerType.Challenge, MapMarkerType.Event, MapMarkerType.Shop };

        private static readonly string[] s_arBosses = { "Lich", "Golem", "Wraith" };
        private static readonly List<string> s_liBlockedBosses = new List<string>();

        public static bool s_bEnableBossRush = false;
        public static bool s_bOnlyLoadBlockoutEnvironment = false;
        public static bool s_bDontLoadEncounterScene = false;
        public static bool s_bDontLoadRoomProps = false;
        public static bool s_bDontSpawnEnemies = false;

        /// <summary>
        /// What a test forces on the next run: its only floor, that floor's layout and lighting scenes.
        /// </summary>
        public static DungeonFloorData s_forcedDungeonFloorData = null;
        public static AssetReferenceSceneAsset s_forcedLayoutScene = null;
        public static AssetReferenceSceneAsset s_forcedLightingScene = null;

        /// <summary>
        /// Set while a floor is being generated; the generation finishes on the next frame.
        /// </summary>
        public static bool s_bGeneratingDungeon = false;

        /// <summary>
        /// While a generation test runs, what the generator lays out goes to the debug cache (DebugWriter).
        /// </summary>
        public static bool s_bGenerationTestActive = false;

        public static event Action s_dungeonGenerationFinished;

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

        private string m_strSeed = "";
        private GameObject m_goFloorRooms = null;
        private bool m_bMadeForRun = false;
        private bool m_bSuccessiveRun = false;

        /// <summary>
        /// The floors of the run, in their order.
        /// </summary>
        public DungeonFloorData[] arFloors
        {
            get; private set;
        }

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
            if (s_bGeneratingDungeon && Instance == this)
            {
                s_bGeneratingDungeon = false;
                s_dungeonGenerationFinished?.Invoke();
            }
        }

        /// <summary>
        /// Starts a run: the dungeon is laid out from the seed and the players wait for its first floor. What it was
        /// asked (the seed, what a test forces, the modifiers and the test's settings) is logged, and what was forced
        /// is taken by this run.
        /// </summary>
        public static void GenerateDungeon(string _strVisualSeed)
        {
            if (Instance == null)
            {
                new GameObject("Dungeon").AddComponent<DungeonGenerationManager>().m_bMadeForRun = true;
            }
            Instance.m_strSeed = _strVisualSeed;
            Instance.arFloors = s_forcedDungeonFloorData != null ? new[] { s_forcedDungeonFloorData } : Array.ConvertAll(s_arFloorNames, DungeonFloorData.CreateFloor);
            DungeonDifficultyHandler handler = DungeonDifficultyHandler.Instance;
            string strModifiers = strJoinNamed("none", (handler.bVarietyModifierActive, "Variety"), (handler.bVolumeModifierActive, "Volume"),
                (handler.bChampionModifierActive, "Champion"));
            string strSettings = strJoinNamed("full dungeon", (s_bEnableBossRush, "boss rush"), (s_bOnlyLoadBlockoutEnvironment, "blockout only"),
                (s_bDontLoadEncounterScene, "no encounters"), (s_bDontLoadRoomProps, "no props"), (s_bDontSpawnEnemies, "no enemies"));
            Debug.Log($"[Dungeon] Seed '{_strVisualSeed}', floors {string.Join(", ", Array.ConvertAll(Instance.arFloors, _floor => _floor.strFloorName))}, "
                + $"layout {s_forcedLayoutScene?.AssetGUID ?? "random"}, lighting {s_forcedLightingScene?.AssetGUID ?? "random"}, "
                + $"challenges {DungeonChallengeSelector.s_forcedCombatChallenge?.name ?? "random"} / {DungeonChallengeSelector.s_forcedExplorationChallenge?.name ?? "random"}, "
                + $"modifiers {strModifiers}; {strSettings}");
            s_forcedDungeonFloorData = null;
            s_forcedLayoutScene = null;
            s_forcedLightingScene = null;
            DungeonChallengeSelector.s_forcedCombatChallenge = null;
            DungeonChallengeSelector.s_forcedExplorationChallenge = null;
            s_bRunAbandoned = false;
            s_bAllModifiersActive = handler.bAllModifiersActive;
            DungeonClock = new DungeonClock();
            Instance.FloorData = null;

            GameStateManager.SetGameState(GameStateManager.GameState.DungeonGeneration);
            StatTracker.Instance?.StartTracking();
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                EntityPossessionManager.Instance.GetPlayerController(i)?.PlayerArtifactData.LoadRunArtifacts();
            }
            UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new OnDungeonGenerationSeedChanged(_strVisualSeed));
        }

        /// <summary>
        /// The players enter the floor: the clock runs and the floor's listeners are told.
        /// </summary>
        public void EnterFloor(DungeonFloorData _floorData, bool _bShowFloorEnteredPopup)
        {
            FloorData = _floorData;
            LayOutRooms(_floorData);
            DungeonClock.Start();
            GameStateManager.SetGameState(GameStateManager.GameState.Dungeon);
            UnityEventManager<DungeonEvent>.Instance.TriggerEvent(new DungeonFloorEnteredEvent(_floorData.strFloorName, _bShowFloorEnteredPopup));
        }

        public void SetFloorData(DungeonFloorData _floorData)
        {
            FloorData = _floorData;
        }

        /// <summary>
        /// A generation test enters the floor set by SetFloorData, generated from the current seed (RandomSeedManager).
        /// </summary>
        public void GenerationTestEnterDungeon()
        {
            m_strSeed = RandomSeedManager.Instance.strCurrentVisualSeed;
            EnterFloor(FloorData, false);
        }

        /// <summary>
        /// Whether another run follows the dungeon's destruction at once (the next floor of a generation test).
        /// </summary>
        public void SetSuccessiveRun(bool _bSuccessiveRun)
        {
            m_bSuccessiveRun = _bSuccessiveRun;
        }

        /// <summary>
        /// The bosses met so far may be met again.
        /// </summary>
        public static void ClearBlockedBosses()
        {
            s_liBlockedBosses.Clear();
        }

        /// <summary>
        /// Three to five rooms in a row north of the hub, winding east or west as the seed and the floor say; the
        /// first is empty, the last holds the floor's goal, each other one the next kind of content after the room
        /// before it and maybe one more thing. The players stand in the first. In a generation test, the rooms with their
        /// predetermined drops and the floor's boss, one not met yet, go to the debug cache.
        /// </summary>
        private void LayOutRooms(DungeonFloorData _floorData)
        {
            if (m_goFloorRooms != null)
            {
                Destroy(m_goFloorRooms);
            }
            m_goFloorRooms = new GameObject(_floorData.strFloorName);
            m_goFloorRooms.transform.SetParent(transform, false);
            System.Random random = new System.Random(iStableHash(m_strSeed + "/" + _floorData.strFloorName));
            int iRooms = random.Next(3, 6);
            int iFirstContent = random.Next(s_arRoomContents.Length);
            Vector3 v3Position = s_v3FirstRoomPosition;
            for (int i = 0; i < iRooms; i++)
            {
                List<MapMarkerType> liContent = new List<MapMarkerType>();
                if (i == iRooms - 1)
                {
                    liContent.Add(MapMarkerType.Goal);
                }
                else if (i > 0)
                {
                    liContent.Add(s_arRoomContents[(iFirstContent + i) % s_arRoomContents.Length]);
                    if (random.Next(2) == 1)
                    {
                        liContent.Add(s_arRoomContents[random.Next(s_arRoomContents.Length)]);
                    }
                }
                WorldRoom room = new GameObject(_floorData.strFloorName + " " + (i + 1)).AddComponent<WorldRoom>();
                room.transform.SetParent(m_goFloorRooms.transform, false);
                room.transform.position = v3Position;
                room.Initialize(room.name, true, liContent);
                GameObject goSlot = new GameObject("RoomSlot", typeof(BoxCollider), typeof(WorldRoomSlot));
                goSlot.layer = c_iRoomSlotLayer;
                goSlot.GetComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
                goSlot.transform.SetParent(room.transform, false);
                if (s_bGenerationTestActive)
                {
                    DebugWriter.AddDebugLine(room.name + " at " + v3Position + ": drop " + DropManager.Instance.iNextPredeterminedDrop(iStableHash(m_strSeed))
                        + " Currency" + string.Concat(liContent.ConvertAll(_eContent => ", " + _eContent)));
                }
                v3Position += new Vector3(random.Next(-1, 2) * c_fRoomDistance, 0f, c_fRoomDistance);
            }
            if (s_bGenerationTestActive)
            {
                List<string> liBosses = new List<string>(s_arBosses);
                liBosses.RemoveAll(s_liBlockedBosses.Contains);
                string strBoss = liBosses.Count > 0 ? liBosses[random.Next(liBosses.Count)] : s_arBosses[random.Next(s_arBosses.Length)];
                s_liBlockedBosses.Add(strBoss);
                DebugWriter.AddDebugLine(_floorData.strFloorName + " boss: " + strBoss);
            }
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                Entity entity = EntityPossessionManager.Instance.GetPlayerController(i)?.CurrentPossessedEntity;
                if (entity != null)
                {
                    entity.transform.position = s_v3FirstRoomPosition;
                }
            }
        }

        /// <summary>
        /// The names whose flag is set, or _strNone.
        /// </summary>
        private static string strJoinNamed(string _strNone, params (bool, string)[] _arNamed)
        {
            string strNames = string.Join(", ", Array.ConvertAll(Array.FindAll(_arNamed, _named => _named.Item1), _named => _named.Item2));
            return strNames.Length > 0 ? strNames : _strNone;
        }

        /// <summary>
        /// A hash of the text that is the same in every run of the program.
        /// </summary>
        private static int iStableHash(string _strText)
        {
            int iHash = 17;
            foreach (char c in _strText)
            {
                iHash = unchecked(iHash * 31 + c);
            }
            return iHash;
        }

        /// <summary>
        /// The players have beaten their floor: they go on to the run's next floor (_bContinueRun, with its popup if
        /// _bShowFloorEnteredPopup), or the run is finished: the clock stops and the run's listeners are told.
        /// </summary>
        public void ContinueOrFinishRunAfterFloorCompletion(bool _bContinueRun, bool _bShowFloorEnteredPopup)
        {
            if (_bContinueRun)
            {
                EnterFloor(arFloors[Array.IndexOf(arFloors, FloorData) + 1], _bShowFloorEnteredPopup);
                return;
            }
            DungeonClock.Stop();
            UnityEventManager<DungeonEvent>.Instance.TriggerEvent(new DungeonFinishedEvent());
        }

        public static void AbandonRun()
        {
            s_bRunAbandoned = true;
            DungeonClock.Stop();
            for (int i = 0; i < ReInput.players.playerCount; i++)
            {
                EntityPossessionManager.Instance.GetPlayerController(i)?.PlayerArtifactData.ClearArtifacts();
            }
            GameStateManager.SetGameState(GameStateManager.GameState.LeavingDungeon);
        }

        /// <summary>
        /// Unloads the dungeon: its rooms, and the manager made for the run (a scene's manager stays); the run's clock
        /// stops unless a successive run follows. _onDestroyed is called when it is gone.
        /// </summary>
        public void DestroyDungeon(Action _onDestroyed)
        {
            if (!m_bSuccessiveRun)
            {
                DungeonClock.Stop();
            }
            Destroy(m_bMadeForRun ? gameObject : m_goFloorRooms);
            _onDestroyed?.Invoke();
        }
    }
}
