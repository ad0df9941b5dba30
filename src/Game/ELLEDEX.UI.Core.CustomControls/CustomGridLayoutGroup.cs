using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// The game's grid layout: a GridLayoutGroup whose cell size and row length the screens set at runtime.
    /// </summary>
    public class CustomGridLayoutGroup : GridLayoutGroup
    {
    }
}
