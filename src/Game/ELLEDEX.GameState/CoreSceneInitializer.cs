using LB_Utility.Unity;

namespace ELLEDEX.GameState
{
    /// <summary>
    /// Initializes the core scene's systems in their order.
    /// </summary>
    public class CoreSceneInitializer : OrderedInitializer<CoreSceneInitializer>
    {
    }
}
