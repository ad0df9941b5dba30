using System;
using UnityEngine;

namespace ELLEDEX.World
{
    /// <summary>
    /// A room's slot on the map: the area the map's cursor finds the room by, which can be found only while the floor
    /// map is open.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class WorldRoomSlot : MonoBehaviour, IWorldRoomProvider
    {
        public static Action<bool> s_OnFloorMapToggledEvent;

        public WorldRoom Room
        {
            get { return GetComponentInParent<WorldRoom>(); }
        }

        private void Awake()
        {
            OnFloorMapToggled(false);
            s_OnFloorMapToggledEvent += OnFloorMapToggled;
        }

        private void OnDestroy()
        {
            s_OnFloorMapToggledEvent -= OnFloorMapToggled;
        }

        private void OnFloorMapToggled(bool _bFloorMapOpen)
        {
            GetComponent<BoxCollider>().enabled = _bFloorMapOpen;
        }
    }
}
