using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.Hub
{
    /// <summary>
    /// The hub's rooms, all on the map from the start; the players start in the first, the active hub room until they
    /// enter another.
    /// </summary>
    public class HubFloorLayout : MonoBehaviour
    {
        public static event Action<List<Transform>> s_visitedRoomsInitializedEvent;
        public static event Action<HubRoom> OnActiveHubRoomChanged;

        [SerializeField]
        private HubRoom[] m_arHubRooms = new HubRoom[0];

        public static HubRoom ActiveHubRoom
        {
            get; private set;
        }

        private void Start()
        {
            List<Transform> liVisitedRooms = new List<Transform>();
            foreach (HubRoom hubRoom in m_arHubRooms)
            {
                liVisitedRooms.Add(hubRoom.transform);
            }
            s_visitedRoomsInitializedEvent?.Invoke(liVisitedRooms);
            m_arHubRooms[0].Enter();
        }

        private void OnDestroy()
        {
            ActiveHubRoom = null;
        }

        internal static void SetActiveHubRoom(HubRoom _hubRoom)
        {
            ActiveHubRoom = _hubRoom;
            OnActiveHubRoomChanged?.Invoke(_hubRoom);
        }
    }
}
