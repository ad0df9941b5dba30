using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities;
using ELLEDEX.Environment;
using ELLEDEX.GameState;
using ELLEDEX.SceneManagement;
using ELLEDEX.UI.Core.GameSettings;
using ELLEDEX.UI.Ingame.DevSettings;
using ELLEDEX.UI.Ingame.PauseMenu;
using ELLEDEX.UI.Ingame.Testing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The developer tools: the benchmark room (the rooms of the dungeon's floors, whose scenes it loads) and the
    /// developer settings, a sub-menu of the settings that the pause menu opens; the commands that open the benchmark
    /// room, pick a dropdown's option, tell where an entity stands and throw the game's development switch.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// A floor's index in this array sets how far north its rooms stand, 100 units per floor.
        /// </summary>
        private static readonly string[] s_arBenchmarkFloors = { "Crypt", "Catacombs", "Sanctum" };

        /// <summary>
        /// The game's floors with their rooms and lighting, which the developer tools pick from (the dungeon selection
        /// adds the floors' layouts and challenges).
        /// </summary>
        private DungeonFloorDataCollection m_floorDataCollection;

        /// <summary>
        /// The rooms of each floor by the list that holds them (entry, A, B, C, exit), with the encounters they hold.
        /// </summary>
        private static readonly (string, string, string[])[] s_arBenchmarkRooms =
        {
            ("m_entryRoomsList", "Entry", new string[0]),
            ("m_roomsListA", "Hall", new[] { "Generic" }),
            ("m_roomsListB", "Shrine", new[] { "Event" }),
            ("m_roomsListC", "Vault", new[] { "Challenge", "Shop" }),
            ("m_exitRoomsList", "Gate", new[] { "Goal" }),
        };

        private void BuildDevTools(SceneBuilder _builder)
        {
            // The benchmark room: its dropdowns, its toggle and buttons, and the floors' data, whose rooms' scenes hold
            // a root object named after the scene (the static environment also the room's start anchor).
            BenchmarkRoomUI benchmarkRoomUI = _builder.Create<BenchmarkRoomUI>("BenchmarkRoomUI", null);
            // The GraphicRaycaster lets the pointer reach the room UI's dropdowns and buttons.
            benchmarkRoomUI.gameObject.AddComponent<GraphicRaycaster>();
            foreach (TMP_Dropdown dropdown in benchmarkRoomUI.GetComponentsInChildren<TMP_Dropdown>())
            {
                SceneBuilder.Set(dropdown, "m_CaptionText", _builder.Create<TextMeshProUGUI>("Caption", dropdown.transform));
            }
            AddButton(_builder, benchmarkRoomUI.transform, "EnterRoomButton", "Enter room", benchmarkRoomUI.EnterRoom);
            AddButton(_builder, benchmarkRoomUI.transform, "CloseButton", "Close", benchmarkRoomUI.HideCanvas);
            Transform tPrefabs = Find("[Prefabs]").transform;
            List<DungeonFloorData> liFloors = new List<DungeonFloorData>();
            for (int iFloor = 0; iFloor < s_arBenchmarkFloors.Length; iFloor++)
            {
                string strFloor = s_arBenchmarkFloors[iFloor];
                // There is one lighting scene per DaytimeManager.Daytime name, in the enum's
                // order, each named floor + "_Lighting_" + daytime.
                AssetReferenceSceneAsset[] arLightingScenes = Array.ConvertAll(Enum.GetNames(typeof(DaytimeManager.Daytime)), _strDaytime => SceneRef(strFloor + "_Lighting_" + _strDaytime, _builder.Create(strFloor + "_Lighting_" + _strDaytime, tPrefabs)));
                DungeonFloorData floorData = ScriptableObject.CreateInstance<DungeonFloorData>();
                floorData.name = strFloor;
                SceneBuilder.Set(floorData, "m_strFloorName", strFloor);
                SceneBuilder.Set(floorData, "m_arFloorLightingScenes", arLightingScenes);
                for (int iRoom = 0; iRoom < s_arBenchmarkRooms.Length; iRoom++)
                {
                    (string strList, string strRoom, string[] arEncounters) = s_arBenchmarkRooms[iRoom];
                    DungeonRoomData roomData = ScriptableObject.CreateInstance<DungeonRoomData>();
                    // A room is named floor + room, e.g. "CryptVault", and its scenes add
                    // "_Static", "_Audio" or "_" + encounter + "Props" to that name.
                    roomData.name = strFloor + strRoom;
                    GameObject goStatic = _builder.Create(roomData.name + "_Static", tPrefabs);
                    // The anchor stands at x = room index × 12 and z = 100 × (floor index + 1).
                    // Catacombs' Shrine (floor 1, room 2) is at (24, 0, 200), so no two anchors
                    // meet.
                    _builder.Create("StartAnchor", goStatic.transform, typeof(SingleEntitySpawner)).transform.position = new Vector3(iRoom * 12f, 0f, 100f * (iFloor + 1));
                    SceneBuilder.Set(roomData, "m_staticEnvironmentScene", SceneRef(goStatic.name, goStatic));
                    SceneBuilder.Set(roomData, "m_environmentAudioScene", SceneRef(roomData.name + "_Audio", _builder.Create(roomData.name + "_Audio", tPrefabs)));
                    // Entry rooms have no encounters, while the Vault has two.
                    foreach (string strEncounter in arEncounters)
                    {
                        DungeonRoomData.EncounterDesignScenes design = new DungeonRoomData.EncounterDesignScenes();
                        string strProps = roomData.name + "_" + strEncounter + "Props";
                        SceneBuilder.Set(design, "m_environmentProps", SceneRef(strProps, _builder.Create(strProps, tPrefabs)));
                        ((List<DungeonRoomData.EncounterDesignScenes>)SceneBuilder.Get(roomData, "m_li" + strEncounter + "EncounterDesignScenes")).Add(design);
                    }
                    // Each of the floor's five lists holds exactly this one room.
                    SceneBuilder.Set(SceneBuilder.Get(floorData, strList), "m_liRoomsList", new List<DungeonRoomData> { roomData });
                }
                liFloors.Add(floorData);
            }
            // Kept so that BuildDungeon, which BuildScene runs after this method, can add layouts
            // and challenges to these same floors.
            m_floorDataCollection = ScriptableObject.CreateInstance<DungeonFloorDataCollection>();
            SceneBuilder.Set(m_floorDataCollection, "m_liDungeonFloorData", liFloors);
            SceneBuilder.Set(SceneBuilder.Get(benchmarkRoomUI, "m_floorDataCollectionReference"), "m_Asset", m_floorDataCollection);

            // The settings that the pause menu opens, with the developer settings' tab and page of toggles.
            PauseUI pauseUI = Find("PauseUI").GetComponent<PauseUI>();
            // The size is set before the menu is made. Its one sub-menu is assigned once the
            // developer settings exist.
            _builder.SetCollectionSize(typeof(GameSettingsMenu), "m_arSubMenus", 0);
            GameSettingsMenu settingsMenu = _builder.Create<GameSettingsMenu>("GameSettingsMenu", pauseUI.transform);
            DevSettingsMenu devSettingsMenu = _builder.Create<DevSettingsMenu>("DevSettings", settingsMenu.transform);
            _builder.Create<TextMeshProUGUI>("Label", ((Component)SceneBuilder.Get(devSettingsMenu, "m_tabToggle")).transform).text = "Developer";
            Transform tPage = ((GameObject)SceneBuilder.Get(devSettingsMenu, "m_goPage")).transform;
            foreach (GameSettingToggleControl toggleControl in devSettingsMenu.GetComponentsInChildren<GameSettingToggleControl>(true))
            {
                // With worldPositionStays false, each toggle keeps its local layout under the
                // page.
                toggleControl.transform.SetParent(tPage, false);
            }
            SceneBuilder.Set(settingsMenu, "m_arSubMenus", new GameSettingsSubMenu[] { devSettingsMenu });
            Transform tPauseButtons = ((CanvasGroup)SceneBuilder.Get(pauseUI, "m_canvasGroupPauseButtons")).transform;
            AddButton(_builder, tPauseButtons, "SettingsButton", "Settings", () => pauseUI.ShowSubMenu(settingsMenu));
            // Taking the main-menu button's index puts Settings directly before it and moves that
            // button down one.
            tPauseButtons.Find("SettingsButton").SetSiblingIndex(tPauseButtons.Find("BackToMainMenuButton").GetSiblingIndex());
        }

        /// <summary>
        /// A scene by its name, whose content (if it is here) is the one root object given.
        /// </summary>
        private static AssetReferenceSceneAsset SceneRef(string _strScene, GameObject _goContent)
        {
            // The scene's name also serves as the reference's guid.
            AssetReferenceSceneAsset sceneRef = new AssetReferenceSceneAsset(_strScene);
            SceneBuilder.Set(sceneRef, "m_strSceneName", _strScene);
            SceneBuilder.Set(sceneRef, "m_Asset", _goContent);
            return sceneRef;
        }

        private void RegisterDevToolsCommands()
        {
            m_dictCommands["benchmarkroom"] = _ar => World(Find("BenchmarkRoomUI").GetComponent<BenchmarkRoomUI>().Show);
            m_dictCommands["where"] = _ar =>
            {
                Vector3 v3Position = FindEntity(strArg(_ar, 1)).transform.position;
                // The invariant culture keeps '.' as the decimal mark, so ", " stays the only
                // separator. With at most one decimal, 12.34 prints as "12.3" and 0 prints as "0".
                m_writer.WriteLine(_ar[1] + " stands at " + string.Join(", ", new[] { v3Position.x, v3Position.y, v3Position.z }.Select(_f => _f.ToString("0.#", CultureInfo.InvariantCulture))));
            };
            // This sets a static switch that applies to the whole game.
            m_dictCommands["cheats"] = _ar => World(() => GameStateManager.s_bCheatsEnabled = bOnOff(_ar, 1));
        }
    }
}
