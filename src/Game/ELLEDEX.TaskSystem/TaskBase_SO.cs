using UnityEngine;

namespace ELLEDEX.TaskSystem
{
    /// <summary>
    /// A task the players are set, e.g. a floor's challenge; known by its asset name.
    /// </summary>
    public class TaskBase_SO : ScriptableObject
    {
    }
}
