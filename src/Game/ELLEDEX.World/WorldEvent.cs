namespace ELLEDEX.World
{
    /// <summary>
    /// Base of the events about the game world (portals, rooms, ...), sent through UnityEventManager&lt;WorldEvent&gt;.
    /// </summary>
    public class WorldEvent
    {
    }
}
