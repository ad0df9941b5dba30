namespace ELLEDEX.World
{
    /// <summary>
    /// Base of the events about the game world (portals, rooms, ...), sent through UnityEventManager&lt;WorldEvent&gt;.
    /// </summary>
    public class WorldEvent
    {
    }

    /// <summary>
    /// The players entered m_worldRoom, a room outside the dungeon.
    /// </summary>
    public class WorldRoomChangedEvent : WorldEvent
    {
        public WorldRoom m_worldRoom;
    }
}
