/*
 * Tests the minimap and the phone's map app by moving the pointer to screen points and reading the
 * room tooltip there. The helpers open the map through the phone and an app shortcut and close it
 * with two phone toggles. strRoomAt gives the tooltip's room name, or null. The checks name fixed
 * screen points, so they depend on the map's layout for seed R7 and for the starting rooms.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The minimap and the map app: the room under the cursor, its tooltip, the teleport and the map's panning.
    /// </summary>
    public class MapTests
    {
        /// <summary>
        /// Prefix of the nodes inside the room tooltip.
        /// </summary>
        private const string c_strTooltip = "SmartTooltipUI/FloorMapRoomSlotTooltip/";

        /// <summary>
        /// The name in the room tooltip that the cursor at the screen point shows, or null when none is shown.
        /// </summary>
        private static string strRoomAt(Session _session, int _iX, int _iY)
        {
            _session.Run("pointer " + _iX + " " + _iY, "frames 2");
            // Null depends only on the tooltip canvas being off. A point with no room and a room
            // that shows no tooltip therefore give the same result.
            return _session.bCanvasOn("SmartTooltipUI") ? _session.Shown(c_strTooltip + "RoomName") : null;
        }

        private static void OpenMap(Session _session)
        {
            // Opens the phone, then the map through the second app shortcut.
            _session.Run("press ToggleSmartphone", "press AppShortcut2");
        }

        private static void CloseMap(Session _session)
        {
            // Two presses of the phone toggle close the map. After them the minimap is on again,
            // as the first test checks.
            _session.Run("press ToggleSmartphone", "press ToggleSmartphone");
        }

        [Fact]
        public void TheRoomUnderTheCursorShowsItsTooltipAndAHoldOnAVisitedRoomTeleportsThePlayersThere()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1", "seed R7", "floor Crypt", "frames 2", "press ToggleSmartphone");
            Assert.Contains("text \"Crypt\"", session.Shown("IngameHUD/MiniMap/FloorName"));
            // Both crypt rooms are visited, and the milestone unlocks the dungeon teleport.
            session.Run("room Crypt 2", "room Crypt 1", "milestone DungeonTeleportMilestone");
            OpenMap(session);
            Assert.False(session.bCanvasOn("IngameHUD/MiniMap"));

            Assert.Contains("\"Crypt 2\"", strRoomAt(session, 960, 840));
            Assert.Contains("text \"Encounter\"", session.Shown(c_strTooltip + "RoomContentEntries[0]/Name"));
            Assert.Contains("text \"Hold to teleport\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHints[0]/Action"));
            // Holding submit for 1.5 s on the hovered room teleports the players there.
            session.Run("hold UISubmit 1.5");
            CloseMap(session);
            Assert.True(session.bCanvasOn("IngameHUD/MiniMap"));

            OpenMap(session);
            // After the teleport, Crypt 2 lies under 960, 540 instead of 960, 840, and its tooltip
            // offers no teleport hint.
            Assert.Contains("\"Crypt 2\"", strRoomAt(session, 960, 540));
            Assert.Null(session.Shown("SmartTooltipUI/InputHintTooltip"));
        }

        [Fact]
        public void OnlyVisitedRoomsShowWhatTheyHoldAndTheDungeonsOfferTheTeleportOnlyOnceItIsUnlocked()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1", "room Courtyard", "room Dormitory");
            OpenMap(session);
            // In the starting rooms the teleport hint shows without any milestone.
            Assert.Contains("\"Courtyard\"", strRoomAt(session, 1129, 540));
            Assert.NotNull(session.Shown("SmartTooltipUI/InputHintTooltip"));
            CloseMap(session);

            session.Run("seed R7", "floor Crypt", "frames 2", "press ToggleSmartphone");
            OpenMap(session);
            Assert.Contains("\"Crypt 2\"", strRoomAt(session, 960, 840));
            // An unvisited room shows its name but lists only Undiscovered as its content, and it
            // offers no teleport hint.
            Assert.Contains("text \"Undiscovered\"", session.Shown(c_strTooltip + "RoomContentEntries[0]/Name"));
            Assert.Null(session.Shown("SmartTooltipUI/InputHintTooltip"));
            // No room lies under 960, 690.
            Assert.Null(strRoomAt(session, 960, 690));
            // the room beyond the map's mask is not under the cursor
            Assert.Null(strRoomAt(session, 960, 920));
            CloseMap(session);

            // Once the rooms are visited their content shows, but without the milestone the
            // teleport hint stays off.
            session.Run("room Crypt 2", "room Crypt 1");
            OpenMap(session);
            Assert.Contains("\"Crypt 2\"", strRoomAt(session, 960, 840));
            Assert.Contains("text \"Encounter\"", session.Shown(c_strTooltip + "RoomContentEntries[0]/Name"));
            Assert.Null(session.Shown("SmartTooltipUI/InputHintTooltip"));
            // Unknown room and floor names print an error in Run's output.
            Assert.Contains("error: no room named Crypt 9", session.Run("room Crypt 9"));
            Assert.Contains("error: the run has no floor Underworld", session.Run("floor Underworld"));
        }

        [Fact]
        public void TheMapPansByInputAndByDragButStaysWithinItsRoomsBounds()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1");
            OpenMap(session);
            Assert.Contains("\"Dormitory\"", strRoomAt(session, 960, 540));

            // Holding the horizontal camera input for 5 s pans the map until Courtyard is at the
            // centre.
            session.Run("hold MoveCameraHorizontal 5");
            Assert.Contains("\"Courtyard\"", strRoomAt(session, 960, 540));

            // The drag moves the pointer 300 to the right, yet Courtyard ends at 1129 and not at
            // 1260. That is the spot it has on the map before any panning in the test above, so
            // the pan stops at the rooms' bounds.
            session.Run("keydown CameraDragMovement", "pointer 1260 540", "frames 2", "keyup CameraDragMovement");
            Assert.Contains("\"Courtyard\"", strRoomAt(session, 1129, 540));
            Assert.Contains("\"Dormitory\"", strRoomAt(session, 960, 540));
        }
    }
}
