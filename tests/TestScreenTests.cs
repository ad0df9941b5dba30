/*
 * Drives the milestone and faction-collections test screens through a Session that runs text
 * commands in order and reports errors as text instead of throwing. Each test reads a milestone's
 * or collectable's state from the pair of name and colour that the colours command prints: red
 * while locked, green once unlocked or collected. The milestone tests go through category toggles
 * and grid pages and remove milestones again. The last test keeps the save folder of a disposed
 * session and opens a second Session on it, so only saved state can reach the later assertions.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The hub's milestone test screen (milestones by category in pages, red or green, unlocked and removed
    /// through the player's progression) and faction collections test screen (collected entities and artifacts).
    /// </summary>
    public class TestScreenTests
    {
        /// <summary>
        /// Path of the milestone grid's elements; an index in brackets is appended to pick one,
        /// e.g. c_strGrid + "[0]" for the first.
        /// </summary>
        private const string c_strGrid = "MilestoneTestUI/Grid/Milestones";
        /// <summary>
        /// Path of the collectable rows, which are clones; without an index it reaches the first
        /// row, whose buttons act on Imp in the tests below.
        /// </summary>
        private const string c_strRows = "FactionCollectionsTestUI/Collectables/CollectionSelectable(Clone)";
        /// <summary>
        /// Colour text as the colours command prints it; assertions pair it with a quoted name,
        /// e.g. "\"Ravens2\"; " + c_strRed.
        /// </summary>
        private const string c_strRed = "RGBA(1.000, 0.000, 0.000, 1.000)";
        private const string c_strGreen = "RGBA(0.000, 1.000, 0.000, 1.000)";

        /// <summary>
        /// Opens the collections screen and clicks the button named BtnSelect plus the type, e.g.
        /// "Companions" gives BtnSelectCompanions, so the type must match a button's name suffix.
        /// </summary>
        private static void OpenCollection(Session _session, string _strType)
        {
            _session.Run("testscreen collections", "click FactionCollectionsTestUI/BtnSelect" + _strType);
        }

        [Fact]
        public void AMilestoneUnlockedOnTheMilestoneScreenTurnsGreenAndUnlocksItsPhoneApp()
        {
            using Session session = new Session();
            // Before the screen is opened its close button can't be clicked, and the session
            // returns this error text.
            Assert.Contains("error: nothing at CloseButton that can be clicked", session.Run("click MilestoneTestUI/CloseButton"));
            session.Run("testscreen milestones");
            // The first element of the default category is FactionsMilestone, still red before
            // anything is unlocked.
            Assert.Contains("\"FactionsMilestone\"; " + c_strRed, session.Run("colours " + c_strGrid + "[0]"));
            // Two frames run after the click before the colour and the phone's app popup are read.
            session.Run("click " + c_strGrid + "[0]/BtnUnlockMilestone", "frames 2");
            Assert.Contains("\"FactionsMilestone\"; " + c_strGreen, session.Run("colours " + c_strGrid + "[0]"));
            // Unlocking this milestone raises the popup for the phone app named Factions.
            Assert.Contains("text \"Factions\"", session.Shown("InfoPopups/SmartphoneAppPopup/SmartphoneAppName"));
        }

        [Fact]
        public void TheMilestonesOfACategoryShowInPagesWithTheirSavedStateAndARemovedOneTurnsRed()
        {
            using Session session = new Session();
            // Ravens2 is unlocked by command before the screen opens, so the screen must show it
            // green from saved progression.
            session.Run("milestone Ravens2", "testscreen milestones");
            // In the default category there is no page counter and no third element: its
            // milestones fit one page of at most two.
            Assert.Null(session.Shown("MilestoneTestUI/Pages"));
            Assert.Null(session.Shown(c_strGrid + "[2]"));

            // The second category spans two pages, and its first page holds at least three
            // elements, the third being Owls3.
            session.Run("click MilestoneTestUI/CategoryToggles/Categories[1]/Toggle");
            Assert.Contains("text \"1/2\"", session.Shown("MilestoneTestUI/Pages"));
            Assert.Contains("text \"Owls3\"", session.Shown(c_strGrid + "[2]/Milestone"));
            session.Run("click MilestoneTestUI/BtnNextGridPage");
            // Page 2 holds at most two elements, and Ravens2 at index 1 is green from the command
            // above.
            Assert.Contains("text \"2/2\"", session.Shown("MilestoneTestUI/Pages"));
            Assert.Null(session.Shown(c_strGrid + "[2]"));
            Assert.Contains("\"Ravens2\"; " + c_strGreen, session.Run("colours " + c_strGrid + "[1]"));
            // Removing turns the same element red at once, without reopening the screen.
            session.Run("click " + c_strGrid + "[1]/BtnRemoveMilestone");
            Assert.Contains("\"Ravens2\"; " + c_strRed, session.Run("colours " + c_strGrid + "[1]"));

            // the pages wrap around; a page shown again reads the milestones' state anew
            session.Run("click MilestoneTestUI/BtnNextGridPage");
            // From page 2 of 2, next goes to page 1, whose first element is Owls1.
            Assert.Contains("text \"Owls1\"", session.Shown(c_strGrid + "[0]/Milestone"));
            session.Run("click MilestoneTestUI/BtnPreviousGridPage");
            // Going back from page 1 to page 2 shows Ravens2 still red.
            Assert.Contains("\"Ravens2\"; " + c_strRed, session.Run("colours " + c_strGrid + "[1]"));

            // a category whose label is not set shows no milestones, and the screen opens again on it
            session.Run("click MilestoneTestUI/CategoryToggles/Categories[2]/Toggle");
            // The third category's label text reads INVALID LABEL, and its grid holds no element.
            Assert.Contains("text \"INVALID LABEL\"", session.Shown("MilestoneTestUI/CategoryToggles/Categories[2]/Label"));
            Assert.Null(session.Shown(c_strGrid + "[0]"));
            session.Run("click MilestoneTestUI/CloseButton", "testscreen milestones");
            Assert.True(session.bCanvasOn("MilestoneTestUI"));
        }

        [Fact]
        public void ACollectableCollectedOnTheCollectionsScreenTurnsGreen()
        {
            using Session session = new Session();
            // Opens the Companions collection, whose rows include Imp and Wisp.
            OpenCollection(session, "Companions");
            // Clicking the first row's button collects Imp only; Wisp stays red.
            session.Run("click " + c_strRows + "/BtnUnlockMilestone");
            string strColours = session.Run("colours FactionCollectionsTestUI/Collectables");
            Assert.Contains("\"Imp\"; " + c_strGreen, strColours);
            Assert.Contains("\"Wisp\"; " + c_strRed, strColours);
            // Return leaves the chosen type, close shuts the screen, after which its select
            // buttons can't be clicked.
            session.Run("click FactionCollectionsTestUI/BtnReturnButton", "click FactionCollectionsTestUI/BtnCloseButton");
            Assert.Contains("error: nothing at BtnSelectProps", session.Run("click FactionCollectionsTestUI/BtnSelectProps"));
        }

        [Fact]
        public void AllOfATypeAreCollectedAndRemovedTogetherWithTheirMilestonesAndTheCollectionIsSaved()
        {
            // The folder outlives the first session so the second can load what the first saved.
            string strSaveFolder;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                OpenCollection(session, "Artifacts");
                // Unlock all collects every artifact at once, e.g. Fireball Ember and Spark both
                // turn green.
                session.Run("click FactionCollectionsTestUI/BtnUnlockAll");
                string strColours = session.Run("colours FactionCollectionsTestUI/Collectables");
                Assert.Contains("\"Fireball Ember\"; " + c_strGreen, strColours);
                Assert.Contains("\"Spark\"; " + c_strGreen, strColours);
                session.Run("click FactionCollectionsTestUI/BtnRemoveAll");
                // After remove all, no collectable of the type reads green.
                Assert.DoesNotContain(c_strGreen, session.Run("colours FactionCollectionsTestUI/Collectables"));

                session.Run("click FactionCollectionsTestUI/BtnReturnButton", "click FactionCollectionsTestUI/BtnSelectCompanions");
                // Unlock all comes before removing the first row, so Wisp stays collected while
                // Imp is removed.
                session.Run("click FactionCollectionsTestUI/BtnUnlockAll", "click " + c_strRows + "/BtnRemoveMilestone");
            }

            // Imp was removed, Wisp is kept, and so are their collection milestones, which the collection app shows.
            using (Session session = new Session(strSaveFolder))
            {
                // A new session on the same folder sees the collection only as it was saved.
                OpenCollection(session, "Companions");
                string strColours = session.Run("colours FactionCollectionsTestUI/Collectables");
                Assert.Contains("\"Imp\"; " + c_strRed, strColours);
                Assert.Contains("\"Wisp\"; " + c_strGreen, strColours);
                // After closing the screen, the phone is opened and its third app shortcut opens
                // the collection app.
                session.Run("click FactionCollectionsTestUI/BtnReturnButton", "click FactionCollectionsTestUI/BtnCloseButton", "press ToggleSmartphone", "press AppShortcut3");
                session.Run("hover SmartphoneApps/CollectionApp/ItemGrid/Items[0]/Selectable");
                // The collection app's first item reads not collected and its second collected,
                // matching the states saved above.
                Assert.Contains("\"Not collected yet\"", session.Shown("SmartTooltipUI/CollectionSmartTooltip/CollectionState"));
                session.Run("hover SmartphoneApps/CollectionApp/ItemGrid/Items[1]/Selectable");
                Assert.Contains("\"Collected\"", session.Shown("SmartTooltipUI/CollectionSmartTooltip/CollectionState"));
                // A hover with no target moves the pointer off the item before the session is
                // disposed.
                session.Run("hover");
            }
        }
    }
}
