// Stand-in for the platforms' on-screen keyboard (e.g. Steam's, for players on a controller): no platform service is
// here to show one, so it is never shown and its callback is not called.
using System;

namespace ELLEDEX.Platforms
{
    public static class OnScreenKeyboard
    {
        /// <summary>
        /// Shows the platform's keyboard over the game for a text of at most _iCharacterLimit characters; false when the
        /// platform has none. _onClosed gets the text and whether it was submitted.
        /// </summary>
        public static bool bShowOnScreenKeyboard(uint _iCharacterLimit, string _strText, string _strDescription, Action<string, bool> _onClosed)
        {
            return false;
        }
    }
}
