/*
 * Builds the minimap camera, the hub's rooms with their room slots, the map markers' data and the
 * map app's parts, then registers the commands "floor" and "room". BuildMap gets its GameConstants
 * from the [Managers] object that BuildScene fills. The camera finds the rooms through a layer
 * mask, and each hub room's slot collider is put on that same layer
 * (DungeonGenerationManager.c_iRoomSlotLayer); if either side changed, the camera would no longer
 * pick up the slots. "floor" needs a generated dungeon. "room" moves player 1's possessed entity
 * onto a room that it finds by name under the scene's root objects.
 */
using System;
using System.Collections.Generic;
using ELLEDEX.Database;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameConstants;
using ELLEDEX.Hub;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Ingame.Map;
using ELLEDEX.World;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The minimap's camera, the hub's rooms and the map app's parts as the scene holds them, and the commands that
    /// enter a floor of the run and walk the players into a room.
    /// </summary>
    public sealed partial class GameHost
    {
        private static readonly string[] s_arHubRooms = { "Dormitory", "Courtyard" };

        private void BuildMap(SceneBuilder _builder, GameConstants _gameConstants)
        {
            // The minimap's camera looks down on the rooms' slots; it is made before the hub, whose rooms it shows.
            MinimapCamera minimapCamera = _builder.Create<MinimapCamera>("MinimapCamera", null);
            // The camera sits 50 units above the origin and is pitched 90 degrees about x, so it
            // looks straight down on the y = 0 plane, where the hub rooms below are placed.
            Camera camera = (Camera)SceneBuilder.Get(minimapCamera, "m_camera");
            camera.transform.position = new Vector3(0f, 50f, 0f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            SceneBuilder.Set(minimapCamera, "m_bFocusOnCurrentRoom", true);
            SceneBuilder.Set(minimapCamera, "m_fFloorMapOrthoSize", 16f);
            SceneBuilder.Set(minimapCamera, "m_fCameraDragMovementSpeed", 0.04f);
            // A LayerMask is a bit field with one bit per layer, so shifting 1 by the layer index
            // selects only that layer; for example, layer 8 would give the value 256.
            SceneBuilder.Set(minimapCamera, "m_roomSlotLayer", new LayerMask { value = 1 << DungeonGenerationManager.c_iRoomSlotLayer });

            // The room array's size is set to zero for the layout before the layout is created;
            // the full array is assigned after the loop has built each room.
            _builder.SetCollectionSize(typeof(HubFloorLayout), "m_arHubRooms", 0);
            HubFloorLayout hubFloorLayout = _builder.Create<HubFloorLayout>("Hub", null);
            HubRoom[] arHubRooms = new HubRoom[s_arHubRooms.Length];
            for (int i = 0; i < arHubRooms.Length; i++)
            {
                arHubRooms[i] = _builder.Create<HubRoom>(s_arHubRooms[i], hubFloorLayout.transform);
                // Rooms are spaced 12 units apart on x: Dormitory is at x 0 and Courtyard at x 12.
                arHubRooms[i].transform.position = new Vector3(i * 12f, 0f, 0f);
                // The room's display name is the same string as its object name.
                SceneBuilder.Set(SceneBuilder.Get(arHubRooms[i], "m_roomDisplayData"), "m_strName", s_arHubRooms[i]);
                GameObject goSlot = _builder.Create("RoomSlot", arHubRooms[i].transform, typeof(BoxCollider), typeof(WorldRoomSlot));
                // The slot's layer must equal the one in the minimap camera's mask, or the camera
                // will not see this room.
                goSlot.layer = DungeonGenerationManager.c_iRoomSlotLayer;
                // A 10 by 10 collider centred on its room covers x -5..5 for Dormitory and 7..17
                // for Courtyard, which leaves a 2 unit gap between neighbouring slots.
                goSlot.GetComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
            }
            SceneBuilder.Set(hubFloorLayout, "m_arHubRooms", arHubRooms);

            // What the map's markers are called, listed in this order.
            MapMarkerType[] arMarkerTypes = (MapMarkerType[])Enum.GetValues(typeof(MapMarkerType));
            // One entry per MapMarkerType value, in the enum's declared order; each entry's render
            // priority is the value's integer, its icon is an empty sprite named after it, and its
            // display name is its enum name.
            SceneBuilder.Set(_gameConstants.MapMarkerConstants, "m_arMapMarkerData", Array.ConvertAll(arMarkerTypes, _eType =>
            {
                MapMarkerData markerData = new MapMarkerData();
                SceneBuilder.Set(markerData, "m_eMarkerType", _eType);
                SceneBuilder.Set(markerData, "m_mapIcon", new Sprite { name = _eType + "Icon" });
                SceneBuilder.Set(markerData, "m_strDisplayName", _eType.ToString());
                SceneBuilder.Set(markerData, "m_iRenderPriority", (int)_eType);
                return markerData;
            }));

            // The map app: the map in the middle of the screen, its cursor's slot, its input and the teleport's
            // milestone, which the game's milestone database holds.
            FloorMapUI floorMapUI = Find("SmartphoneApps").GetComponentInChildren<FloorMapUI>(true);
            RectTransform rtFloorMap = _builder.Create("FloorMap", floorMapUI.transform).GetComponent<RectTransform>();
            rtFloorMap.sizeDelta = new Vector2(800f, 800f);
            // The mask is a child of the map and is 100 units smaller on each axis (700 against
            // 800).
            RectTransform rtFloorMapMask = _builder.Create("FloorMapMask", rtFloorMap).GetComponent<RectTransform>();
            rtFloorMapMask.sizeDelta = new Vector2(700f, 700f);
            SceneBuilder.Set(floorMapUI, "m_rtFloorMap", rtFloorMap);
            SceneBuilder.Set(floorMapUI, "m_rtFloorMapMask", rtFloorMapMask);
            // The rect-transform field gets the transform of the selectable already held in
            // m_roomSlotSelectable, so both fields refer to one object.
            SceneBuilder.Set(floorMapUI, "m_rtRoomSlotSelectable", ((Component)SceneBuilder.Get(floorMapUI, "m_roomSlotSelectable")).transform);
            SceneBuilder.Set(floorMapUI, "m_iMoveCameraHorizontal", RewiredConsts.Actions.MoveCameraHorizontal);
            SceneBuilder.Set(floorMapUI, "m_iMoveCameraVertical", RewiredConsts.Actions.MoveCameraVertical);
            SceneBuilder.Set(floorMapUI, "m_iCameraDragMovement", RewiredConsts.Actions.CameraDragMovement);
            InputHint(SceneBuilder.Get(floorMapUI, "m_teleportInputSO"), "Hold to teleport", RewiredConsts.Actions.UISubmit);
            ScriptableObjectDatabase milestoneDatabase = ScriptableObject.CreateInstance<ScriptableObjectDatabase>();
            SceneBuilder.Set(milestoneDatabase, "m_liEntries", new List<ScriptableObjectDatabase.Entry>
            {
                new ScriptableObjectDatabase.Entry { m_strGuid = "DungeonTeleportMilestone", m_asset = Item<ProgressionMilestoneBase_SO>("DungeonTeleportMilestone") }
            });
            // The map app's milestone reference carries the same guid as the database's only
            // entry, "DungeonTeleportMilestone".
            SceneBuilder.Set(SceneBuilder.Get(floorMapUI, "m_unlockTeleportMilestone"), "m_strGuid", "DungeonTeleportMilestone");
        }

        private void RegisterMapCommands()
        {
            m_dictCommands["floor"] = _ar => World(() =>
            {
                // Without this check, reading arFloors would fail when no dungeon has been
                // generated.
                if (DungeonGenerationManager.Instance == null)
                {
                    throw new CommandException("no dungeon: start a run with seed first");
                }
                // The floor is matched by strFloorName against the first argument; the error below
                // echoes that argument as it was typed.
                DungeonFloorData floorData = Array.Find(DungeonGenerationManager.Instance.arFloors, _floor => _floor.strFloorName == strArg(_ar, 1));
                if (floorData == null)
                {
                    throw new CommandException("the run has no floor " + _ar[1]);
                }
                DungeonGenerationManager.Instance.EnterFloor(floorData, true);
            });
            m_dictCommands["room"] = _ar => World(() =>
            {
                // Every argument after the command is joined with single spaces, so "room Great
                // Hall" looks for a room named "Great Hall".
                string strRoom = string.Join(" ", _ar, 1, _ar.Length - 1);
                WorldRoom room = null;
                foreach (GameObject goRoot in Engine.GetRootGameObjects())
                {
                    // Because of ??=, the search stops at the first root that holds a match.
                    // GetComponentsInChildren is called without includeInactive, so rooms on
                    // inactive objects are not found.
                    room ??= Array.Find(goRoot.GetComponentsInChildren<WorldRoom>(), _room => _room.name == strRoom);
                }
                // Controller index 0 is the one that the error message calls player 1.
                Entity entity = EntityPossessionManager.Instance.GetPlayerController(0).CurrentPossessedEntity;
                if (room == null || entity == null)
                {
                    throw new CommandException(room == null ? "no room named " + strRoom : "player 1 has no entity");
                }
                // The entity is placed exactly on the room's transform position; no offset is
                // applied.
                entity.transform.position = room.transform.position;
            });
        }
    }
}
