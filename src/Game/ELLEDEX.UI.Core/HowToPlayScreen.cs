namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// The screen that explains the controls; its pages are content of the scene.
    /// </summary>
    public class HowToPlayScreen : UIScreenBase
    {
    }
}
