/*
 * Drives the generic unlock screen and the lost schoolmates screen through Session commands and
 * checks names and colours with two helpers. The unlock screen shows the milestones of a category
 * in pages that go round, with buttons for one element, a page, or all of a category. The
 * schoolmate screen steps through milestone databases, rescuing one or all and removing all. One
 * test calls LostSchoolmateUnlockUI.Instance directly. The first test reopens a save folder in a
 * second Session to check what was saved.
 */
using ELLEDEX.UI.Ingame.Schoolmates;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The generic unlock screen (milestones by their categories' labels, in pages; their buttons' tooltips) and the
    /// lost schoolmates screen (the schoolmates of the milestone databases); unlocked and rescued texts are green, locked
    /// ones red.
    /// </summary>
    public class UnlockTests
    {
        /// <summary>
        /// Ends with an open bracket, so callers append the index and the closing bracket, e.g.
        /// c_strGrid + "1]".
        /// </summary>
        private const string c_strGrid = "GenericUnlockUI/Grid/Elements[";
        private const string c_strGreen = "RGBA(0.000, 1.000, 0.000, 1.000)";
        private const string c_strRed = "RGBA(1.000, 0.000, 0.000, 1.000)";

        /// <summary>
        /// Whether the unlockable of the grid's element is shown with that name and unlocked (or locked).
        /// </summary>
        private static void AssertUnlockable(Session _session, int _iElement, string _strName, bool _bUnlocked)
        {
            // Builds the exact bracketed entry, e.g. element 0, Chapter1, locked expects [text
            // "Chapter1"; RGBA(1.000, 0.000, 0.000, 1.000)] in the colours of
            // Elements[0]/Unlockable.
            Assert.Contains("[text \"" + _strName + "\"; " + (_bUnlocked ? c_strGreen : c_strRed) + "]", _session.Run("colours " + c_strGrid + _iElement + "]/Unlockable"));
        }

        private static void AssertSchoolmate(Session _session, string _strName, bool _bRescued)
        {
            // Reads the colours of the whole screen, so it checks the name's state without regard
            // to its position.
            Assert.Contains("[text \"" + _strName + "\"; " + (_bRescued ? c_strGreen : c_strRed) + "]", _session.Run("colours LostSchoolmateUnlockUI"));
        }

        [Fact]
        public void TwoUnlockablesUnlockedAndOneRemovedKeepTheirStatesInTheNextSession()
        {
            string strSaveFolder;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                // Without a category name the screen opens on a category of two pages.
                session.Run("unlocks");
                Assert.Contains("text \"1/2\"", session.Shown("GenericUnlockUI/Pages"));
                AssertUnlockable(session, 0, "Chapter1", false);
                // In order: unlock the first page (Chapter1 and Chapter2), remove element 1
                // (Chapter2), go to page 2, unlock its first element (Chapter3).
                session.Run("click GenericUnlockUI/UnlockPageButton", "click " + c_strGrid + "1]/BtnRemove", "click GenericUnlockUI/BtnNextGridPage", "click " + c_strGrid + "0]/BtnUnlock");
                AssertUnlockable(session, 0, "Chapter3", true);
                session.Run("click GenericUnlockUI/CloseButton");
            }
            // The second session reads only what the first saved: Chapter1 and Chapter3 unlocked,
            // Chapter2 locked.
            using (Session session = new Session(strSaveFolder))
            {
                session.Run("unlocks");
                AssertUnlockable(session, 0, "Chapter1", true);
                AssertUnlockable(session, 1, "Chapter2", false);
                session.Run("click GenericUnlockUI/BtnNextGridPage");
                AssertUnlockable(session, 0, "Chapter3", true);
                session.Run("click GenericUnlockUI/CloseButton");
            }
        }

        [Fact]
        public void TheUnlockScreensCategoriesPagesAndButtonsForAPageAndForAll()
        {
            using Session session = new Session();
            // Chapter2 is unlocked by command before the screen opens, and shows green at element
            // 1.
            session.Run("milestone Chapter2", "unlocks");
            AssertUnlockable(session, 1, "Chapter2", true);

            // the pages wrap around; all of a category is unlocked, a page removed
            session.Run("click GenericUnlockUI/BtnNextGridPage", "click GenericUnlockUI/BtnNextGridPage");
            Assert.Contains("text \"1/2\"", session.Shown("GenericUnlockUI/Pages"));
            // Unlock all acts on the whole category; previous from page 1 goes to page 2, which
            // holds only Chapter3.
            session.Run("click GenericUnlockUI/UnlockAllButton", "click GenericUnlockUI/BtnPreviousGridPage");
            AssertUnlockable(session, 0, "Chapter3", true);
            Assert.Null(session.Shown(c_strGrid + "1]"));
            // Remove page clears page 2 alone, so Chapter1 on page 1 stays unlocked.
            session.Run("click GenericUnlockUI/RemovePageButton");
            AssertUnlockable(session, 0, "Chapter3", false);
            session.Run("click GenericUnlockUI/BtnNextGridPage");
            AssertUnlockable(session, 0, "Chapter1", true);

            // the other label's category: one page, its own milestones
            session.Run("click GenericUnlockUI/Categories/Elements[1]/Toggle");
            // The second category fits one page, so no page counter is shown.
            Assert.Null(session.Shown("GenericUnlockUI/Pages"));
            AssertUnlockable(session, 0, "HiddenLibrary", false);
            AssertUnlockable(session, 1, "SecretGarden", false);
            // Unlock all and remove all act only on the shown category; the first category's
            // Chapter1 stays unlocked.
            session.Run("click GenericUnlockUI/UnlockAllButton", "click GenericUnlockUI/RemoveAllButton", "click GenericUnlockUI/Categories/Elements[0]/Toggle");
            AssertUnlockable(session, 0, "Chapter1", true);
            session.Run("click GenericUnlockUI/CloseButton");
        }

        [Fact]
        public void AllOfACategoryShorterThanAPageIsUnlockedAndRemoved()
        {
            using Session session = new Session();
            // An unknown category name returns an error; a known one, such as Relics, opens on
            // that category.
            Assert.Contains("error: no unlock category Attic", session.Run("unlocks Attic"));
            session.Run("unlocks Relics");
            // Relics holds a single element, fewer than a page.
            Assert.Null(session.Shown(c_strGrid + "1]"));
            session.Run("click GenericUnlockUI/UnlockAllButton");
            AssertUnlockable(session, 0, "OldKey", true);
            session.Run("click GenericUnlockUI/RemoveAllButton");
            AssertUnlockable(session, 0, "OldKey", false);
            session.Run("click GenericUnlockUI/CloseButton");
        }

        [Fact]
        public void AnUnlockablesButtonsShowTheirTooltipsWhileThePointerIsOverThem()
        {
            using Session session = new Session();
            session.Run("unlocks", "hover " + c_strGrid + "0]/BtnUnlock");
            // The unlock tooltip is "Unlock ", the name, a blank line and the description; the
            // remove tooltip has no description.
            Assert.Contains("[text \"Unlock Chapter1\n\nChapter1 description\"]", session.Run("show " + c_strGrid + "0]/BtnUnlock/Tooltip"));
            session.Run("hover " + c_strGrid + "0]/BtnRemove");
            // Hovering the remove button hides the unlock button's tooltip.
            Assert.Null(session.Shown(c_strGrid + "0]/BtnUnlock/Tooltip"));
            Assert.Contains("text \"Remove Chapter1\"", session.Shown(c_strGrid + "0]/BtnRemove/Tooltip"));
            session.Run("hover");
            // A hover with no target hides the remaining tooltip.
            Assert.Null(session.Shown(c_strGrid + "0]/BtnRemove/Tooltip"));
        }

        [Fact]
        public void ARescuedSchoolmateShowsRescuedAndTheButtonsOfTheClosedScreenAreNotReached()
        {
            using Session session = new Session();
            // While the screen is closed, its buttons can't be clicked and the session returns an
            // error.
            Assert.Contains("error: nothing at RescueAllButton that can be clicked", session.Run("click LostSchoolmateUnlockUI/RescueAllButton"));
            // The first schoolmate row, with no index, is Mira.
            session.Run("schoolmates", "click LostSchoolmateUnlockUI/LostSchoolmateSelectable(Clone)/BtnRescueLostSchoolmate");
            AssertSchoolmate(session, "Mira", true);
            AssertSchoolmate(session, "Tobin", false);
            // UICancel closes the screen; reopening it shows Mira still rescued.
            session.Run("press UICancel");
            Assert.Contains("error: nothing at RemoveAllButton", session.Run("click LostSchoolmateUnlockUI/RemoveAllButton"));
            session.Run("schoolmates");
            AssertSchoolmate(session, "Mira", true);
        }

        [Fact]
        public void TheSchoolmatesOfEachDatabaseAreRescuedOneOrAllAndRemovedAll()
        {
            using Session session = new Session();
            // Row index 1 is Tobin.
            session.Run("schoolmates", "click LostSchoolmateUnlockUI/LostSchoolmateSelectable(Clone)[1]/BtnRescueLostSchoolmate");
            // Asking the instance to rescue element 1 again, right after its button rescued it,
            // returns false.
            Assert.False(LostSchoolmateUnlockUI.Instance.bTryRescueLostSchoolmate(1));
            AssertSchoolmate(session, "Tobin", true);
            AssertSchoolmate(session, "Mira", false);

            // the next database holds two schoolmates (and a milestone, which is none): all of them rescued
            session.Run("click LostSchoolmateUnlockUI/NextDatabaseButton");
            // The pattern counts schoolmate texts; this database lists two.
            Assert.Equal(2, session.iCount("LostSchoolmateUnlockUI", "Schoolmate \\[text"));
            session.Run("click LostSchoolmateUnlockUI/RescueAllButton");
            AssertSchoolmate(session, "Oskar", true);
            AssertSchoolmate(session, "Wren", true);
            // Remove all clears only the shown database, so Tobin in the first stays rescued while
            // Ilse there stays locked.
            session.Run("click LostSchoolmateUnlockUI/RemoveAllButton", "click LostSchoolmateUnlockUI/PreviousDatabaseButton");
            AssertSchoolmate(session, "Tobin", true);
            AssertSchoolmate(session, "Ilse", false);
            session.Run("click LostSchoolmateUnlockUI/NextDatabaseButton");
            // Back in the second database, Wren is locked again after remove all.
            AssertSchoolmate(session, "Wren", false);

            // databases 2 and 3 hold no schoolmates; after 3 comes 0 again
            session.Run("click LostSchoolmateUnlockUI/NextDatabaseButton", "click LostSchoolmateUnlockUI/NextDatabaseButton");
            // The third and fourth databases show no schoolmate rows.
            Assert.Equal(0, session.iCount("LostSchoolmateUnlockUI", "Schoolmate \\[text"));
            session.Run("click LostSchoolmateUnlockUI/NextDatabaseButton");
            // Next from the last database returns to the first, where Tobin is still rescued.
            AssertSchoolmate(session, "Tobin", true);
        }
    }
}
