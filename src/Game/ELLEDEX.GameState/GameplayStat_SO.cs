using UnityEngine;

namespace ELLEDEX.GameState
{
    /// <summary>
    /// A statistic of the game (foes defeated, gold lost, ...) that the stat tracker counts; the asset is its key.
    /// </summary>
    public class GameplayStat_SO : ScriptableObject
    {
    }
}
