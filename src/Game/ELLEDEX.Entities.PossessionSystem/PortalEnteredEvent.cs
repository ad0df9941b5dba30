using ELLEDEX.World;

namespace ELLEDEX.Entities.PossessionSystem
{
    /// <summary>
    /// A player entered a portal to another place.
    /// </summary>
    public class PortalEnteredEvent : WorldEvent
    {
    }
}
