namespace ELLEDEX.World
{
    /// <summary>
    /// Something of the world that belongs to a room (e.g. the room's slot on the map).
    /// </summary>
    public interface IWorldRoomProvider
    {
        WorldRoom Room { get; }
    }
}
