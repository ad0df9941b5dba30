using UnityEngine.UI;

namespace ELLEDEX.UI.Core.CustomControls
{
    /// <summary>
    /// The game's button: a Unity button whose onClick the screens listen to.
    /// </summary>
    public class UIButton : Button
    {
    }
}
