using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// The game's button: a Button whose onClick the scene wires to the screen's methods.
    /// </summary>
    public class UIButton : Button
    {
    }
}
