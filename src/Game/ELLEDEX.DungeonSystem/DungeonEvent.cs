using UnityEngine;

namespace ELLEDEX.DungeonSystem
{
    /// <summary>
    /// Base of the events about the dungeon run, sent through UnityEventManager&lt;DungeonEvent&gt;.
    /// </summary>
    public class DungeonEvent
    {
    }

    /// <summary>
    /// The players entered a floor of the dungeon.
    /// </summary>
    public class DungeonFloorEnteredEvent : DungeonEvent
    {
        public string m_strEnteredFloor;
        public bool m_bShowFloorEnteredPopup;

        public DungeonFloorEnteredEvent(string _strEnteredFloor, bool _bShowFloorEnteredPopup)
        {
            m_strEnteredFloor = _strEnteredFloor;
            m_bShowFloorEnteredPopup = _bShowFloorEnteredPopup;
        }
    }

    /// <summary>
    /// The players entered the dungeon room m_goInvoker.
    /// </summary>
    public class DungeonRoomChangedEvent : DungeonEvent
    {
        public GameObject m_goInvoker;
    }

    /// <summary>
    /// The players beat the dungeon's last floor.
    /// </summary>
    public class DungeonFinishedEvent : DungeonEvent
    {
    }
}
