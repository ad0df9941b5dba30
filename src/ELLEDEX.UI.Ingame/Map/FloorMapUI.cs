/*
 * Runs the full-screen floor map as a smartphone app screen. While shown, it hides the minimap and
 * interaction HUD canvases and pushes a keyboard-mouse controller rule set. On each UI input tick
 * it pans the minimap camera by axis or mouse drag, picks the room under the cursor or camera
 * center, and shows that room's tooltip. Holding submit over a room that allows teleport fills a
 * hold bar and teleports once the duration from the input hint asset is reached. Showing and
 * hiding raise the static map-state event with false and true, so MinimapCamera and room slots
 * switch between full and mini layout.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LB_Utility.Unity.EventManager;
using ELLEDEX.GameState;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.UI.Core;
using ELLEDEX.PlayerProgression;
using ELLEDEX.DungeonSystem;
using ELLEDEX.DungeonSystem.DungeonGeneration;
using ELLEDEX.UI.Ingame.SmartTooltips;
using ELLEDEX.Environment;
using ELLEDEX.UI.Ingame.Smartphone;
using ELLEDEX.GameConstants;
using TMPro;
using ELLEDEX.Hub;
using ELLEDEX.World;
using ELLEDEX.Database;
namespace ELLEDEX.UI.Ingame.Map
{
    /// <summary>
    /// Smartphone app screen whose input handler is the single place that moves the map camera,
    /// tracks the hovered room and drives the teleport hold.
    /// </summary>
    public class FloorMapUI : SmartphoneAppScreen
    {
        /// <summary>
        /// _bIsMapMini is true when the map returns to its compact minimap form and false while
        /// this full floor map is shown.
        /// </summary>
        public delegate void MapStateChangedEvent(bool _bIsMapMini);
        /// <summary>
        /// Static, so listeners such as MinimapCamera subscribe without a reference to this screen;
        /// OnDestroy clears every subscriber at once.
        /// </summary>
        public static event MapStateChangedEvent OnMapStateChanged;
        #region SERIALIZED
        [SerializeField] private RectTransform m_rectTransform = null;
        [SerializeField] private TextMeshProUGUI m_txtFloorName = null;
        [SerializeField] private TextMeshProUGUI m_txtClock = null;
        [SerializeField] private RectTransform m_rtRoomSlotSelectable = null;
        [SerializeField] private Selectable m_roomSlotSelectable = null;
        [SerializeField] private RectTransform m_rtFloorMap = null; // to check if cursor is in the rect of the map
        /// <summary>
        /// Visible area of the map; the cursor hit test uses half of this rect's size, while the
        /// relative position is divided by half of m_rtFloorMap's size.
        /// </summary>
        [SerializeField] private RectTransform m_rtFloorMapMask = null;
        /// <summary>
        /// Milestone that gates teleporting into dungeon rooms; rooms that are not dungeon rooms
        /// ignore it.
        /// </summary>
        [SerializeField] private ScriptableObjectDatabaseEntryReference<ProgressionMilestoneBase_SO> m_unlockTeleportMilestone = null;

        [Header("Input")] 
        [SerializeField, Rewired.ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iMoveCameraHorizontal;
        [SerializeField, Rewired.ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iMoveCameraVertical;
        /// <summary>
        /// Action that, while held, switches panning from stick or key axes to dragging with the
        /// player mouse delta.
        /// </summary>
        [SerializeField, Rewired.ActionIdProperty(typeof(RewiredConsts.Actions))] private int m_iCameraDragMovement;
        /// <summary>
        /// Gives the hold duration for teleport input and is handed to the tooltip so it can show
        /// the teleport hint.
        /// </summary>
        [SerializeField] private UIInputHintDataSO m_teleportInputSO = null;

        #endregion // SERIALIZED
        #region members
        /// <summary>
        /// Room currently under the cursor or camera center; null when none is hovered.
        /// </summary>
        private WorldRoom m_currentRoom = null;
        /// <summary>
        /// Last lock state sent to PlayerMousePointer, so the pointer is only updated on a change.
        /// </summary>
        private bool m_bPlayerMouseLockState = false;
        /// <summary>
        /// Recomputed only in SetCurrentRoom, so a milestone unlocked while a room is hovered takes
        /// effect on the next room change.
        /// </summary>
        private bool m_bCanTeleportToCurrentRoom = false;
        /// <summary>
        /// Set in Start and switched on later by the milestone event; it never goes back to false.
        /// </summary>
        private bool m_bDungeonTeleportUnlocked = false;

        private bool m_bHandleTeleportInput = false;
        /// <summary>
        /// Seconds submit has been held since the press that started the current hold; every new
        /// press resets it to zero.
        /// </summary>
        private float m_fHandleTeleportInputTime = 0.0f;

        /// <summary>
        /// Guards the cursor visibility blocker so each add is paired with exactly one remove.
        /// </summary>
        private bool m_bDragMovementActive = false;

        // position of mouse on map rect in local coordinates [-1, 1] relative to map size (1,1 is top right) 
        private Vector2 m_v2RelativeCursorPosOnMap = new Vector2();
        #endregion // members

        protected override void Awake()
        {
            base.Awake();
            // Announces the mini state at startup so listeners begin in minimap layout before this
            // screen is ever shown.
            OnMiniMapStateChanged(true);
            // The selectable stays hidden until a room is hovered.
            m_roomSlotSelectable.gameObject.SetActive(false);
        }

        private void Start()
        {
            UnityEventManager<DungeonEvent>.Instance.AddListener<DungeonFloorEnteredEvent>(OnDungeonFloorEntered);
            // Read once; if still locked, the subscription below catches the later unlock and the
            // handler unsubscribes itself.
            m_bDungeonTeleportUnlocked = ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_unlockTeleportMilestone);

            if (!m_bDungeonTeleportUnlocked)
            {
                ProgressionSaveData.OnProgressionMilestoneUnlocked += OnProgressionMilestoneUnlocked;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Assigning null clears the static event, so it drops every subscriber, including
            // those added by other objects.
            OnMapStateChanged = null;

            // The handler is only still subscribed while locked, because it removes itself once
            // the unlock arrives.
            if (!m_bDungeonTeleportUnlocked) 
            {
                ProgressionSaveData.OnProgressionMilestoneUnlocked -= OnProgressionMilestoneUnlocked;
            }
            
            // The manager may already be gone during scene teardown.
            if (UnityEventManager<DungeonEvent>.Instance != null)
            {
                UnityEventManager<DungeonEvent>.Instance.RemoveListener<DungeonFloorEnteredEvent>(OnDungeonFloorEntered);
            }
            // Releases the cursor visibility blocker if a drag was active when this object was
            // destroyed.
            SetDragMovementActive(false);
        }

        protected override void Update()
        {
            // The clock text only refreshes while the dungeon clock runs and otherwise keeps its
            // last value; in the hub, OnShowInternal writes the daytime name instead.
            if (DungeonGenerationManager.DungeonClock.bIsRunning)
            {
                m_txtClock.text = DungeonGenerationManager.DungeonClock.ToString();
            }
        }

        private void OnDungeonFloorEntered(DungeonFloorEnteredEvent _event)
        {
            // An empty floor name leaves the previous text in place.
            if (!string.IsNullOrEmpty(_event.m_strEnteredFloor))
            {
                m_txtFloorName.text = _event.m_strEnteredFloor;
            }
        }

        #region SMARTPHONE_APP
        protected override void OnShowInternal()
        {
            base.OnShowInternal();
            // The blockers are keyed by this instance, so OnHideInternal removes exactly what was
            // added here.
            IngameHUD.Instance.AddCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap | IngameHUDCanvasFlags.Interaction, this);
            // Pushed on show and popped in OnHideInternal; the push and pop must stay paired.
            RewiredControllerManager.Instance.PushControllerMapRuleSetAllPlayers(ControllerMapRuleSet.KeyboardMouse, false);
            OnMiniMapStateChanged(false);
            if (GameStateManager.eGameState == GameStateManager.GameState.Hub)
            {
                m_txtFloorName.text = HubFloorLayout.ActiveHubRoom.RoomDisplayData.strName;
                m_txtClock.text = DaytimeManager.Instance.strGetActiveDaytimeName();
            }
        }

        protected override void OnHideInternal()
        {
            base.OnHideInternal();

            IngameHUD.Instance.RemoveCanvasVisibilityBlocker(IngameHUDCanvasFlags.MiniMap | IngameHUDCanvasFlags.Interaction, this);
            RewiredControllerManager.Instance.PopControllerMapRuleSetAllPlayers(ControllerMapRuleSet.KeyboardMouse);
            // The mouse is only unlocked if joystick use had locked it.
            if (m_bPlayerMouseLockState)
            {
                SetPlayerMouseLockState(false);
            }

            // The hold is stopped before the room is cleared, so the progress bar and hold sound
            // reset before the tooltip is hidden.
            StopHandleTeleportInput();
            SetCurrentRoom(null);
            OnMiniMapStateChanged(true);
            SetDragMovementActive(false);
        }
        #endregion //SMARTPHONE_APP

        #region SMARTPHONE_NAV
        /// <summary>
        /// Called each UI input tick while the app is open. It returns true to consume input during
        /// a teleport hold or a drag, and false so other handlers can act.
        /// </summary>
        public override bool bHandleUiInput(Rewired.Player _reUiPlayer)
        {
            bool bUsingJoystickInput = RewiredControllerManager.Instance.bJoystickInput(_reUiPlayer.id);
            // The mouse is locked exactly while joystick input is in use.
            UpdatePlayerMouseLockState(bUsingJoystickInput);

            // set RoomSlotSelectables anchored position for joystick input
            if (m_rectTransform.localScale.sqrMagnitude > 0)
            {
                // Divides the player mouse screen position by this rect's scale so the selectable
                // sits under the pointer in local units; for example, screen x 800 at scale 0.5
                // gives anchored x 1600.
                m_rtRoomSlotSelectable.anchoredPosition = new Vector2(
                    RewiredControllerManager.Instance.PlayerMouse.screenPosition.x / m_rectTransform.localScale.x,
                    RewiredControllerManager.Instance.PlayerMouse.screenPosition.y / m_rectTransform.localScale.y
                );
            }

            // Teleport input is only read for a teleport-capable room while nothing blocks
            // teleport.
            if (m_bCanTeleportToCurrentRoom && !EntityPossessionManager.Instance.bHasTeleportBlocker)
            {
                if (UIManager.Instance.bSubmitInputDown())
                {
                    // A fresh press starts a new hold with its timer at zero.
                    m_bHandleTeleportInput = true;
                    UIManager.StartButtonHoldSFX();
                    m_fHandleTeleportInputTime = 0.0f;
                }

                if(m_bHandleTeleportInput)
                {
                    if (UIManager.Instance.bButtonHeld(UIManager.Instance.iUISubmitAction))
                    {
                        m_fHandleTeleportInputTime += Time.deltaTime;
                        float fHoldDuration = m_teleportInputSO.fGetHoldInputDuration();
                        // Progress is held time over the asset's duration; for example, 0.6 s held
                        // of a 1.5 s hold shows 0.4.
                        SmartTooltipUI.Instance.SetInputHintHoldProgress(m_fHandleTeleportInputTime / fHoldDuration);
                        if (m_fHandleTeleportInputTime >= fHoldDuration)
                        {
                            // TeleportPlayer also ends the hold, so the teleport cannot fire again
                            // on the next tick.
                            TeleportPlayer();
                        }
                    }
                    else
                    {
                        // Releasing before the duration cancels the hold and resets the bar to
                        // zero.
                        StopHandleTeleportInput();
                    }
                    // During a hold, panning and room picking are skipped, so the hovered room
                    // cannot change mid-hold.
                    return true;
                }
            }

            // Move the map if cameraDragMovement button is not hold.
            if (MinimapCamera.Instance != null)
            {
                
                bool bDragMovementActive = UIManager.Instance.bButtonHeld(m_iCameraDragMovement);
                // Only a change in the held state reaches the cursor visibility blocker.
                SetDragMovementActive(bDragMovementActive);
                if (bDragMovementActive)
                {
                    // The raw pixel delta is passed without delta time; MinimapCamera negates it,
                    // moving the camera opposite to the pointer.
                    Vector2 v2MovementDelta = RewiredControllerManager.Instance.PlayerMouse.screenPositionDelta;
                    MinimapCamera.Instance.SetDragMovementDelta(v2MovementDelta);
                }
                else
                {
                    Vector2 v2MovementInput = new Vector2(
                        _reUiPlayer.GetAxis(m_iMoveCameraHorizontal),
                        _reUiPlayer.GetAxis(m_iMoveCameraVertical)
                    );
                    MinimapCamera.Instance.SetMovementInput(v2MovementInput);
                }
                // The room is picked after the camera moves, so the raycast uses this tick's
                // position.
                UpdateCurrentRoomSlot(bUsingJoystickInput);
            }

            // Block Loot and throw item when map is shown.
            if (m_bDragMovementActive)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns early on no change, so the blocker is added once per drag and removed once after
        /// it.
        /// </summary>
        private void SetDragMovementActive(bool _bActive)
        {
            if (m_bDragMovementActive == _bActive)
            {
                return;
            }
            m_bDragMovementActive = _bActive;
            OnDragMovementActiveChanged();
        }

        private void OnDragMovementActiveChanged()
        {
            if (m_bDragMovementActive)
            {
                RewiredControllerManager.Instance.AddCursorVisibilityBlocker();
            }
            else
            {
                // Null-conditional because this also runs from OnDestroy, when the manager may
                // already be destroyed.
                RewiredControllerManager.Instance?.RemoveCursorVisibilityBlocker();
            }
        }

        private void TeleportPlayer()
        {
            // Only reached when m_bCanTeleportToCurrentRoom is true, which requires a non-null
            // room.
            m_currentRoom.RoomTeleportation();
            StopHandleTeleportInput();
        }

        private void StopHandleTeleportInput()
        {
            // Without an active hold there is no progress bar or sound to reset.
            if (!m_bHandleTeleportInput)
            {
                return;
            }

            m_bHandleTeleportInput = false;
            SmartTooltipUI.Instance.SetInputHintHoldProgress(0);
            UIManager.StopButtonHoldSFX();
        }

        private void UpdatePlayerMouseLockState(bool _bJoystickInput)
        {
            bool bLockMouseForInput = _bJoystickInput;
            if (bLockMouseForInput != m_bPlayerMouseLockState)
            {
                SetPlayerMouseLockState(bLockMouseForInput);
            }
        }

        private void SetPlayerMouseLockState(bool _bLockState) 
        {
            m_bPlayerMouseLockState = _bLockState;

            if (m_bPlayerMouseLockState)
            {
                PlayerMousePointer.Instance.SetLockState(PlayerMouseLockState.Locked);
            }
            else
            {
                PlayerMousePointer.Instance.SetLockState(PlayerMouseLockState.Free);
            }
        }

        private void UpdateCurrentRoomSlot(bool _bJoystickInput)
        {
            // While dragging, the hovered room is forced to null, so no tooltip shows and no
            // teleport can start.
            WorldRoom currentRoom = m_bDragMovementActive ? null : GetCurrentFloorMapRoom(_bJoystickInput);
            // On a change, any running hold is cancelled first, so a hold started on one room
            // cannot finish on another.
            if (currentRoom != m_currentRoom) 
            {
                StopHandleTeleportInput();
                SetCurrentRoom(currentRoom);
            }
        }

        private WorldRoom GetCurrentFloorMapRoom(bool _bJoystickInput)
        {
            if (_bJoystickInput)
            {
                // With a joystick the room is picked at the camera center, because panning moves
                // the map under a fixed point.
                return MinimapCamera.Instance.GetCurrentFloorMapRoom();
            }

            // With the mouse, a room is only picked while the cursor is inside the map mask.
            if(bUpdateMousePositionOnMap())
            {
                return MinimapCamera.Instance.GetCurrentFloorMapRoom(m_v2RelativeCursorPosOnMap);
            }

            return null;
        }

        private bool bUpdateMousePositionOnMap()
        {
            Vector2 v2MousePosition = RewiredControllerManager.Instance.PlayerMouse.screenPosition;
            // Passing null as the camera is what Unity expects for a screen-space overlay canvas.
            bool bRelativePositionCalculation = RectTransformUtility.ScreenPointToLocalPointInRectangle(m_rtFloorMap, v2MousePosition, null, out Vector2 v2LocalCursor);

            if (!bRelativePositionCalculation)
            {
                return false;
            }

            Rect rtMapMask = m_rtFloorMapMask.rect;
            // Compares the local point with half the mask's width and height on each side of the
            // local origin.
            bool bIsMouseInMapRect = Mathf.Abs(v2LocalCursor.x) <= rtMapMask.width / 2.0f && Mathf.Abs(v2LocalCursor.y) <= rtMapMask.height / 2.0f;
            if (bIsMouseInMapRect)
            {
                Rect rtMap = m_rtFloorMap.rect;
                // Divides by half of the map rect, not the mask; for example, local x 150 on a
                // 600-wide map gives 0.5.
                m_v2RelativeCursorPosOnMap = new Vector2(v2LocalCursor.x / (rtMap.width / 2.0f), v2LocalCursor.y / (rtMap.height / 2.0f));
            }
            // Outside the mask, the last relative position is kept but false is returned, so no
            // room is picked.
            return bIsMouseInMapRect;
        }

        private void SetCurrentRoom(WorldRoom? _currentRoom)
        {
            // Any previous room's tooltip and selectable are hidden before the new room is
            // applied.
            if (m_currentRoom != null)
            {
                SmartTooltipUI.Instance.Hide();
                m_roomSlotSelectable.gameObject.SetActive(false);
            }

            m_currentRoom = _currentRoom;
            // A room must allow teleport, and a dungeon room also needs the milestone; for
            // example, a dungeon room while locked gives false.
            m_bCanTeleportToCurrentRoom = m_currentRoom != null && m_currentRoom.bCanTeleportToRoom() && (!m_currentRoom.bIsDungeonRoom || m_bDungeonTeleportUnlocked);

            if (m_currentRoom != null)
            {
                m_roomSlotSelectable.gameObject.SetActive(true);
                List<MapMarkerType> liMapMarkerTypes = new List<MapMarkerType>();
                if (m_currentRoom != null)
                {
                    // The undiscovered marker goes first whenever the room has any undiscovered
                    // content.
                    if (m_currentRoom.RoomContent.m_dictUndiscoveredContent.Count > 0)
                    {
                        liMapMarkerTypes.Add(MapMarkerType.Undiscovered);
                    }

                    if (m_currentRoom.RoomContent.m_dictDiscoveredContent.Count > 0)
                    {
                        // Discovered marker types are sorted ascending by render priority from the
                        // game constants, so lower values come earlier in the list.
                        var orderedDiscoveredMarkerTypes = m_currentRoom.RoomContent.m_dictDiscoveredContent.OrderBy(entry => {
                            var (eMarkerType, _) = entry;
                            return iGetRoomContentPriority(eMarkerType);
                        }).Select((entry) => entry.Key);
                        liMapMarkerTypes.AddRange(orderedDiscoveredMarkerTypes);
                    }
                }

                // Only teleport-capable rooms get the teleport hint and the current blocker flag
                // in their tooltip.
                if (m_bCanTeleportToCurrentRoom)
                {
                    SmartTooltipUI.Instance.ShowFloorRoomTooltip(
                        liMapMarkerTypes,
                        m_currentRoom.RoomDisplayData?.strName,
                        m_currentRoom.RoomDisplayData.TooltipColor,
                        EntityPossessionManager.Instance.bHasTeleportBlocker,
                        m_teleportInputSO);
                }
                else
                {
                    SmartTooltipUI.Instance.ShowFloorRoomTooltip(
                        liMapMarkerTypes,
                        m_currentRoom.RoomDisplayData?.strName,
                        m_currentRoom.RoomDisplayData.TooltipColor,
                        false);
                }

            }
        }

        private int iGetRoomContentPriority(MapMarkerType _eMarkerType)
        {
            MapMarkerData mapMarkerData = ELLEDEX.GameConstants.GameConstants.Instance.MapMarkerConstants.GetMapMarkerData(_eMarkerType);
            // Render priority from the shared marker constants is the sort key used in
            // SetCurrentRoom.
            return mapMarkerData.iRenderPriority;
        }

        #endregion // SMARTPHONE_NAV
        private void OnMiniMapStateChanged(bool _bIsMapMini)
        {
            OnMapStateChanged?.Invoke(_bIsMapMini);
            // Room slots receive the inverse flag, which is true while the full floor map is
            // shown.
            WorldRoomSlot.s_OnFloorMapToggledEvent?.Invoke(!_bIsMapMini);
        }

        private void OnProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestoneSO)
        {
            // On a match, dungeon teleport is enabled and the handler unsubscribes, so OnDestroy's
            // guard skips the removal.
            if (m_unlockTeleportMilestone.Equals(_milestoneSO))
            {
                m_bDungeonTeleportUnlocked = true;
                ProgressionSaveData.OnProgressionMilestoneUnlocked -= OnProgressionMilestoneUnlocked;
            }
        }
    }
}
