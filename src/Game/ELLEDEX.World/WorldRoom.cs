using System;
using System.Collections.Generic;
using ELLEDEX.DungeonSystem;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameConstants;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.World
{
    /// <summary>
    /// A room of the world: its name and tooltip colour, its size, what it holds (undiscovered until the players have
    /// been in it), and whether it is a room of the dungeon. The room that player 1's entity stands in is the current
    /// room (DungeonRoomChangedEvent or WorldRoomChangedEvent when it changes); the players may teleport to the other
    /// rooms they have visited.
    /// </summary>
    public class WorldRoom : MonoBehaviour
    {
        private static WorldRoom s_currentRoom = null;

        [SerializeField]
        private RoomDisplayData m_roomDisplayData = new RoomDisplayData();
        [SerializeField]
        private bool m_bIsDungeonRoom = false;
        [SerializeField]
        private Vector3 m_v3Size = new Vector3(10f, 4f, 10f);
        [SerializeField]
        private List<MapMarkerType> m_liContent = new List<MapMarkerType>();

        private bool m_bVisited = false;

        public RoomDisplayData RoomDisplayData
        {
            get { return m_roomDisplayData; }
        }

        public bool bIsDungeonRoom
        {
            get { return m_bIsDungeonRoom; }
        }

        public WorldRoomContent RoomContent
        {
            get;
        } = new WorldRoomContent();

        /// <summary>
        /// The room's size and kind, what it holds, and its name, as its prefab would hold them.
        /// </summary>
        internal void Initialize(string _strName, bool _bIsDungeonRoom, List<MapMarkerType> _liContent)
        {
            m_roomDisplayData = new RoomDisplayData(_strName);
            m_bIsDungeonRoom = _bIsDungeonRoom;
            m_liContent = _liContent;
        }

        private void Start()
        {
            foreach (MapMarkerType eContent in m_liContent)
            {
                RoomContent.m_dictUndiscoveredContent.TryGetValue(eContent, out int iCount);
                RoomContent.m_dictUndiscoveredContent[eContent] = iCount + 1;
            }
        }

        private void OnDestroy()
        {
            if (s_currentRoom == this)
            {
                s_currentRoom = null;
            }
        }

        private void Update()
        {
            Entity playerEntity = EntityPossessionManager.Instance.GetPlayerController(0).CurrentPossessedEntity;
            if (s_currentRoom != this && playerEntity != null && new Bounds(transform.position, m_v3Size).Contains(playerEntity.transform.position))
            {
                Enter();
            }
        }

        public bool bCanTeleportToRoom()
        {
            return m_bVisited && s_currentRoom != this;
        }

        /// <summary>
        /// The players' entities are teleported into the room.
        /// </summary>
        public void RoomTeleportation()
        {
            for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
            {
                Entity entity = EntityPossessionManager.Instance.GetPlayerController(i)?.CurrentPossessedEntity;
                if (entity != null)
                {
                    entity.transform.position = transform.position;
                }
            }
            EntityPossessionManager.Instance.PlayPlayerTeleportArrivalFx(true);
            Enter();
        }

        /// <summary>
        /// The players are in the room: it is visited and what it holds is discovered.
        /// </summary>
        protected internal virtual void Enter()
        {
            s_currentRoom = this;
            m_bVisited = true;
            foreach (KeyValuePair<MapMarkerType, int> content in RoomContent.m_dictUndiscoveredContent)
            {
                RoomContent.m_dictDiscoveredContent[content.Key] = content.Value;
            }
            RoomContent.m_dictUndiscoveredContent.Clear();
            if (m_bIsDungeonRoom)
            {
                UnityEventManager<DungeonEvent>.Instance.TriggerEvent(new DungeonRoomChangedEvent { m_goInvoker = gameObject });
            }
            else
            {
                UnityEventManager<WorldEvent>.Instance.TriggerEvent(new WorldRoomChangedEvent { m_worldRoom = this });
            }
        }
    }

    /// <summary>
    /// A room's name and the colour of its tooltip's title.
    /// </summary>
    [Serializable]
    public class RoomDisplayData
    {
        [SerializeField]
        private string m_strName = "";
        [SerializeField]
        private Color m_tooltipColor = Color.white;

        public RoomDisplayData()
        {
        }

        public RoomDisplayData(string _strName)
        {
            m_strName = _strName;
        }

        public string strName
        {
            get { return m_strName; }
        }

        public Color TooltipColor
        {
            get { return m_tooltipColor; }
        }
    }

    /// <summary>
    /// What a room holds, by map marker and count: undiscovered until the players have been in the room.
    /// </summary>
    public class WorldRoomContent
    {
        public Dictionary<MapMarkerType, int> m_dictUndiscoveredContent = new Dictionary<MapMarkerType, int>();
        public Dictionary<MapMarkerType, int> m_dictDiscoveredContent = new Dictionary<MapMarkerType, int>();
    }
}
