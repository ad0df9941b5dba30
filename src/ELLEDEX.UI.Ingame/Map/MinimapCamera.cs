/*
 * Drives the orthographic camera behind both the minimap and the full floor map. It keeps a list
 * of room transforms counted as visible, fits a circular movement bound around their positions,
 * and places the camera over their center or the current room. FloorMapUI's static map-state event
 * switches the ortho size and recenters on return to mini. FloorMapUI's axis and drag input move
 * the camera within the bound, turned to the main camera's heading when enabled. Rooms are picked
 * by raycasting along the camera's forward and returning the room of the hit IWorldRoomProvider.
 */
using System.Collections.Generic;
using ELLEDEX.DungeonSystem;
using ELLEDEX.Hub;
using ELLEDEX.World;
using LB_Utility.Unity.EventManager;
using UnityEngine;
namespace ELLEDEX.UI.Ingame.Map
{
    /// <summary>
    /// Camera controller reached through Instance; its bounds and position are rebuilt whenever
    /// room events add to the visible list.
    /// </summary>
    public class MinimapCamera : MonoBehaviour
    {
        /// <summary>
        /// Holds the last instance to wake, and is cleared on destroy only if it is still this one.
        /// </summary>
        public static MinimapCamera Instance { get; private set; }
        /// <summary>
        /// When true, input is turned to the main camera's horizontal heading before moving.
        /// </summary>
        [SerializeField] private bool m_bAdjustToMainCameraRotation = true;
        [SerializeField] private float m_fCameraSpeed = 7.0f;
        [SerializeField] private float m_fCameraDragMovementSpeed = 7.0f;
        /// <summary>
        /// Overwritten by UpdateFloorCameraBounds whenever a room change is handled.
        /// </summary>
        [SerializeField] private float m_fCameraBoundsRadius = 10.0f; // Camera will not move outside this radius around m_sceneCenter
        /// <summary>
        /// Margin added to the fitted radius so the camera can pan slightly past the outermost
        /// rooms.
        /// </summary>
        [SerializeField] private float m_fBoundsOffset = 1.0f;
        [SerializeField] private GameObject m_goSceneCenter = null;
        [SerializeField] private LayerMask m_roomSlotLayer; // to get room slot on map
        /// <summary>
        /// When true the camera centers on the current room; otherwise it centers on the box around
        /// all visible rooms.
        /// </summary>
        [SerializeField] private bool m_bFocusOnCurrentRoom = default;
        [SerializeField] private float m_fMiniMapOrthoSize = 6.0f;
        [SerializeField] private float m_fFloorMapOrthoSize = 8.0f;
        [SerializeField] private Camera m_camera = null;

        private List<Transform> m_liVisibleRooms = new List<Transform>(); // Visited rooms and continued dungeon rooms
        private Vector3 m_v3TargetPos = new Vector3();
        private GameObject? m_goCurrentRoom = null;
        private bool m_bIsMapMini = true;

        private Vector3 v3Bounds = new Vector3();
        private Vector3 v3BoundsSize = new Vector3();

        // helper field to store drag movement start position for movement calculations
        private Vector3 m_v3DragMovementStartPosition = new Vector3();

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            UnityEventManager<DungeonEvent>.Instance.AddListener<DungeonRoomChangedEvent>(OnDungeonRoomChanged);
            UnityEventManager<WorldEvent>.Instance.AddListener<WorldRoomChangedEvent>(OnWorldRoomChanged);
            FloorMapUI.OnMapStateChanged += OnMapStateChanged;

            HubFloorLayout.s_visitedRoomsInitializedEvent += OnVisitedRoomsInitialized;
        }

        private void OnDestroy()
        {
            FloorMapUI.OnMapStateChanged -= OnMapStateChanged;
            UnityEventManager<DungeonEvent>.Instance?.RemoveListener<DungeonRoomChangedEvent>(OnDungeonRoomChanged);
            UnityEventManager<WorldEvent>.Instance?.RemoveListener<WorldRoomChangedEvent>(OnWorldRoomChanged);
            if (Instance == this)
            {
                Instance = null;
            }

            // Release event when Gameplay scene unloads
            HubFloorLayout.s_visitedRoomsInitializedEvent -= OnVisitedRoomsInitialized;
        }

        /// <summary>
        /// Appends without a duplicate check and without recomputing bounds; the bounds update on
        /// the next room change.
        /// </summary>
        private void OnVisitedRoomsInitialized(List<Transform> _liVisitedRooms) 
        {
            for (int i = 0; i < _liVisitedRooms.Count; i++)
            {
                m_liVisibleRooms.Add(_liVisitedRooms[i]);
            }
        }

        private void OnMapStateChanged(bool _bIsMapMini)
        {
            m_bIsMapMini = _bIsMapMini;
            m_camera.orthographicSize = m_bIsMapMini ? m_fMiniMapOrthoSize : m_fFloorMapOrthoSize;
            // Only the return to mini recenters the camera; opening the full map keeps the current
            // position.
            if (m_bIsMapMini)
            {
                CalculateAndSetCameraPosition();
            }
        }

        public void SetMovementInput(Vector2 _v2MovementInput)
        {
            // Stick x maps to world x and stick y to world z, on the ground plane.
            Vector3 v3MovementDirection = new Vector3(_v2MovementInput.x, 0.0f, _v2MovementInput.y);
            if (m_bAdjustToMainCameraRotation)
            {
                v3MovementDirection = v3GetRelativeMovementDirection(v3MovementDirection, Camera.main.transform);
            }

            // Normalizing makes any non-zero tilt move at full speed; for example, speed 7 over a
            // 0.02 s frame moves 0.14 units.
            Move(v3MovementDirection, m_fCameraSpeed, true, true);
        }

        public void SetDragMovementDelta(Vector2 _v2MovementDelta)
        {
            // Negated so the camera moves opposite to the drag.
            Vector3 v3MovementDirection = new Vector3(-_v2MovementDelta.x, 0.0f, -_v2MovementDelta.y);
            if (m_bAdjustToMainCameraRotation)
            {
                v3MovementDirection = v3GetRelativeMovementDirection(v3MovementDirection, Camera.main.transform);
            }

            // Uses no delta time and no normalization, so 10 px at speed 7 asks for 70 units
            // before the radius clamp.
            Move(v3MovementDirection, m_fCameraDragMovementSpeed, false, false);
        }

        private Vector3 v3GetRelativeMovementDirection(Vector3 _v3MovementDirection, Transform _tTarget, bool _bOnlyLateral = true)
        {
            Vector3 v3Forward = _tTarget.forward;
            if (_bOnlyLateral)
            {
                // Flattening removes the main camera's pitch, so a tilted view does not shrink
                // forward movement.
                v3Forward = Vector3.ProjectOnPlane(v3Forward, Vector3.up);
            }
            // Rotates the input so its z axis points along the flattened forward.
            return Quaternion.LookRotation(v3Forward) * _v3MovementDirection;
        }

        private void Move(Vector3 _v3MoveDirection, float _fMovementSpeed, bool _bApplyDeltaTime, bool _bNormalizeMoveDirection)
        {
            // Height is dropped before normalizing, so only ground-plane movement counts.
            _v3MoveDirection.y = 0.0f;
            if(_bNormalizeMoveDirection)
            {
                _v3MoveDirection.Normalize();
            }

            Vector3 v3Movement = _v3MoveDirection * _fMovementSpeed;
            if(_bApplyDeltaTime)
            {
                v3Movement *= Time.deltaTime;
            }
            Vector3 v3NextCameraPosition = m_camera.transform.position + v3Movement;
            KeepCameraInsideRadius(v3NextCameraPosition);
        }

        private void KeepCameraInsideRadius(Vector3 _v3NextCameraPosition)
        {
            // Distance is measured in 3D, but the scene center sits at camera height, so it is in
            // effect horizontal.
            float fDistance = Vector3.Distance(_v3NextCameraPosition, m_goSceneCenter.transform.position);
            if (fDistance > m_fCameraBoundsRadius)
            {
                Vector3 v3CenterToCameraTarget = _v3NextCameraPosition - m_goSceneCenter.transform.position;
                // Scales the offset back onto the circle; for example, radius 10 with a target
                // 12.5 away is scaled by 0.8.
                v3CenterToCameraTarget *= (m_fCameraBoundsRadius / fDistance);
                m_camera.transform.position = m_goSceneCenter.transform.position + v3CenterToCameraTarget;
            }
            else
            {
                m_camera.transform.position = _v3NextCameraPosition;
            }
        }

        /// <summary>
        /// Public entry that adds a room only once and then refits the bounds.
        /// </summary>
        public void AddRoomToCameraBounds(Transform _tRoom)
        {
            if(m_liVisibleRooms.Contains(_tRoom))
            {
                return;
            }

            m_liVisibleRooms.Add(_tRoom);
            UpdateFloorCameraBounds();
        }

        private void OnWorldRoomChanged(WorldRoomChangedEvent _event)
        {
            if (_event != null && _event.m_worldRoom != null && !m_liVisibleRooms.Contains(_event.m_worldRoom.transform))
            {
                m_liVisibleRooms.Add(_event.m_worldRoom.transform);
            }

            // Later room events move the camera and refit the bounds around the grown list.
            m_goCurrentRoom = _event.m_worldRoom.gameObject;
            CalculateAndSetCameraPosition();
            UpdateFloorCameraBounds();
        }

        private void OnDungeonRoomChanged(DungeonRoomChangedEvent _event)
        {
            if (_event != null && _event.m_goInvoker != null && !m_liVisibleRooms.Contains(_event.m_goInvoker.transform))
            {
                m_liVisibleRooms.Add(_event.m_goInvoker.transform);
            }

            m_goCurrentRoom = _event.m_goInvoker;
            CalculateAndSetCameraPosition();
            UpdateFloorCameraBounds();
        }

        // Update SceneCenter and CameraBoundsRadius based on current visited rooms.
        private void UpdateFloorCameraBounds()
        {
            Bounds visibleRoomsBounds = GetCenterOfVisibleRooms();
            // The center is placed at camera height so KeepCameraInsideRadius measures only
            // horizontal distance.
            m_goSceneCenter.transform.position = new Vector3(visibleRoomsBounds.center.x, m_camera.transform.position.y, visibleRoomsBounds.center.z);
            // The radius is the box's half-diagonal, at least 1, plus the offset; for example,
            // extents (3,0,4) give 5 + 1 = 6.
            m_fCameraBoundsRadius = Mathf.Max(1.0f, visibleRoomsBounds.extents.magnitude) + m_fBoundsOffset;
        }

        private void CalculateAndSetCameraPosition()
        {
            if (!m_bFocusOnCurrentRoom)
            {
                m_v3TargetPos = GetCenterOfVisibleRooms().center;
            }
            else
            {
                m_v3TargetPos = m_goCurrentRoom.transform.position;
            }
            // Keeps the camera's own height and only moves it across the ground plane.
            m_camera.transform.position = new Vector3(m_v3TargetPos.x, m_camera.transform.position.y, m_v3TargetPos.z);
        }

        /// <summary>
        /// Returns the box around every visible room position, starting zero-sized at the first
        /// entry, so the list must hold at least one room.
        /// </summary>
        public Bounds GetCenterOfVisibleRooms()
        {
            Bounds bounds = new Bounds(m_liVisibleRooms[0].position, Vector3.zero);
            for (int i = 1; i < m_liVisibleRooms.Count; ++i)
            {
                bounds.Encapsulate(m_liVisibleRooms[i].position);
            }
            return bounds;
        }

        // get WorldRoom from FloorMap at the camera center plus an offset.
        // _v2LocalRelativeRaycastOffset is in [-1, 1] relative to the ortho grid size. (top right corner is [1, 1]) .
        internal WorldRoom? GetCurrentFloorMapRoom(Vector2 _v2LocalRelativeRaycastOffset)
        {
            Vector3 v3RayOrigin = m_camera.transform.position;
            // Ortho size is half the view height, and multiplied by aspect it is half the width,
            // so (1,1) reaches the top-right corner; for example, ortho 8, aspect 1.5 and offset
            // (0.5,0) give 6 units to the right.
            Vector3 v3Offset = m_camera.transform.TransformVector(
            _v2LocalRelativeRaycastOffset.x * m_camera.orthographicSize * m_camera.aspect,
            _v2LocalRelativeRaycastOffset.y * m_camera.orthographicSize,
            0.0f);

            v3RayOrigin += v3Offset;
            return GetCurrentFloorMapRoom(v3RayOrigin);
        }

        internal WorldRoom? GetCurrentFloorMapRoom()
        {
            // Picks the room straight below the camera center, as used for joystick input.
            return GetCurrentFloorMapRoom(m_camera.transform.position);
        }

        internal WorldRoom? GetCurrentFloorMapRoom(Vector3 _v3RayOrigin)
        {
            Ray ray = new Ray(_v3RayOrigin, m_camera.transform.forward);
            // Unlimited range, with trigger colliders included, on the room slot layer only.
            bool bHit = Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, m_roomSlotLayer, QueryTriggerInteraction.Collide);

            // Returns null on a miss or when the hit object has no room provider.
            if (bHit && hit.collider.gameObject.TryGetComponent(out IWorldRoomProvider hitProvider))
            {
                return hitProvider.Room;
            }
            return null;
        }
    }
}
