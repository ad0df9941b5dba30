namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// A part of the UI that UIManager asks for the UI input each frame while it is active.
    /// </summary>
    public interface IUiInputReceiver
    {
        /// <summary>
        /// Returns true when it used the input, so that no receiver after it sees it.
        /// </summary>
        bool bHandleUiInput(Rewired.Player _reUiPlayer);
    }
}
