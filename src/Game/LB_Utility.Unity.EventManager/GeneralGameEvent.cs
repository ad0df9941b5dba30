namespace LB_Utility.Unity.EventManager
{
    /// <summary>
    /// Base of the game-wide events sent through UnityEventManager&lt;GeneralGameEvent&gt;.
    /// </summary>
    public class GeneralGameEvent
    {
    }
}
