using ELLEDEX.World;

namespace ELLEDEX.Hub
{
    /// <summary>
    /// A room of the hub; the one the players are in is the hub's active room.
    /// </summary>
    public class HubRoom : WorldRoom
    {
        protected internal override void Enter()
        {
            base.Enter();
            HubFloorLayout.SetActiveHubRoom(this);
        }
    }
}
