/*
 * Exercises the phone's app slots and the HUD's favourite slots. The tests cover opening and
 * closing by the toggle, opening apps by slot or shortcut, dragging apps between slots, unlocks by
 * milestone, and loading favourites from Progression.json. strSlotIcon returns the dump line of a
 * slot's icon, or null when the slot is not shown.
 */
using System.IO;
using ELLEDEX.InputUtils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The smartphone.
    /// </summary>
    public class SmartphoneTests
    {
        private static string strSlotIcon(Session _session, int _iSlot)
        {
            return _session.Shown("SmartphoneUI/AppSlots[" + _iSlot + "]/Icon");
        }

        [Fact]
        public void ThePhoneOpensWithItsAppsAndTheNextStartLoadsTheSwappedFavourites()
        {
            // The first session's save folder is kept so that a second Session can start from what
            // the first one saved.
            string strSaveFolder;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                Assert.Contains("image SpellsIcon", session.Shown("IngameHUD/SmartphoneHUD/FavouriteAppSlots[0]/Icon"));
                session.Run("press ToggleSmartphone");
                Assert.True(session.bCanvasOn("SmartphoneUI"));
                // The open phone hides the health HUD and switches player 0's controller rules to
                // the in-game menu set.
                Assert.False(session.bCanvasOn("IngameHUD/PlayerHealth"));
                Assert.Equal(ControllerMapRuleSet.Menu_InGame, RewiredControllerManager.Instance.GetActiveRuleSet(0));
                Assert.Contains("image SpellsIcon", strSlotIcon(session, 0));
                Assert.Contains("image CollectionIcon", strSlotIcon(session, 2));
                Assert.Contains("image no sprite", strSlotIcon(session, 4));

                // Dragging between two filled slots swaps their apps, and the HUD's first
                // favourite follows once the phone closes.
                session.Run("drag SmartphoneUI/AppSlots[0] SmartphoneUI/AppSlots[2]");
                Assert.Contains("image CollectionIcon", strSlotIcon(session, 0));
                Assert.Contains("image SpellsIcon", strSlotIcon(session, 2));

                session.Run("press ToggleSmartphone");
                Assert.False(session.bCanvasOn("SmartphoneUI"));
                Assert.True(session.bCanvasOn("IngameHUD/PlayerHealth"));
                Assert.Contains("image CollectionIcon", session.Shown("IngameHUD/SmartphoneHUD/FavouriteAppSlots[0]/Icon"));
            }
            // A new Session on the same folder sees the swap, so it was saved to and loaded from
            // there.
            using (Session session = new Session(strSaveFolder))
            {
                session.Run("press ToggleSmartphone");
                Assert.Contains("image CollectionIcon", strSlotIcon(session, 0));
                Assert.Contains("image SpellsIcon", strSlotIcon(session, 2));
            }
        }

        [Fact]
        public void AnAppOpensByItsSlotOrShortcutAndTheToggleGoesBack()
        {
            using Session session = new Session();
            // Opening an app hides the home screen, and the toggle then returns to the home screen
            // instead of closing everything.
            session.Run("press ToggleSmartphone", "hover SmartphoneUI/AppSlots[1]", "press UISubmit");
            Assert.True(session.bCanvasOn("SmartphoneApps/MapApp"));
            Assert.False(session.bCanvasOn("SmartphoneUI"));

            session.Run("press ToggleSmartphone");
            Assert.False(session.bCanvasOn("SmartphoneApps/MapApp"));
            Assert.True(session.bCanvasOn("SmartphoneUI"));

            // a shortcut opens its favourite from the closed phone and closes it again
            session.Run("press ToggleSmartphone", "press AppShortcut3");
            Assert.True(session.bCanvasOn("SmartphoneApps/CollectionApp"));
            // A second press of the same shortcut closes the app without leaving the phone open.
            session.Run("press AppShortcut3");
            Assert.False(session.bCanvasOn("SmartphoneApps/CollectionApp"));
            Assert.False(session.bCanvasOn("SmartphoneUI"));
        }

        [Fact]
        public void DamageToThePossessedEntityClosesThePhone()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1", "press ToggleSmartphone");
            Assert.True(session.bCanvasOn("SmartphoneUI"));
            // A single point of damage is enough.
            session.Run("damage Hero 1");
            Assert.False(session.bCanvasOn("SmartphoneUI"));
        }

        [Fact]
        public void AnAppUnlockedByItsMilestoneJoinsThePhoneWithItsPopup()
        {
            using Session session = new Session();
            session.Run("press ToggleSmartphone");
            Assert.Contains("image no sprite", strSlotIcon(session, 4));

            // The milestone unlocks Awards, and after two frames its popup names the app.
            session.Run("press ToggleSmartphone", "milestone AwardsMilestone", "frames 2");
            Assert.Contains("text \"Awards\"", session.Shown("InfoPopups/SmartphoneAppPopup/SmartphoneAppName"));

            // the toggle first dismisses the popup, then opens the phone
            session.Run("press ToggleSmartphone");
            Assert.False(session.bCanvasOn("InfoPopups/SmartphoneAppPopup"));
            session.Run("press ToggleSmartphone");
            // Once the phone is open, the unlocked app fills slot 4, which was empty before.
            Assert.Contains("image AwardsIcon", strSlotIcon(session, 4));
        }

        [Fact]
        public void AnEmptySlotCannotBeDraggedAndCancelPutsADraggedAppBack()
        {
            using Session session = new Session();
            // Dragging from empty slot 5 changes neither slot.
            session.Run("press ToggleSmartphone", "drag SmartphoneUI/AppSlots[5] SmartphoneUI/AppSlots[0]");
            Assert.Contains("image SpellsIcon", strSlotIcon(session, 0));
            Assert.Contains("image no sprite", strSlotIcon(session, 5));

            // hold submit over the first app until it is picked up, then cancel over the second
            session.Run("hover SmartphoneUI/AppSlots[0]", "hold UISubmit 1", "hover SmartphoneUI/AppSlots[1]", "press UICancel");
            // Cancel during a drag leaves the phone open and both apps where they were.
            Assert.True(session.bCanvasOn("SmartphoneUI"));
            Assert.Contains("image SpellsIcon", strSlotIcon(session, 0));
            Assert.Contains("image MapIcon", strSlotIcon(session, 1));

            // a favourite dropped on an empty slot of the other apps moves there
            session.Run("drag SmartphoneUI/AppSlots[0] SmartphoneUI/AppSlots[5]");
            // Moved onto empty slot 5, the app is drawn fully opaque and filled, and slot 0 is
            // left empty rather than swapped.
            Assert.EndsWith("image SpellsIcon RGBA(1.000, 1.000, 1.000, 1.000) fill 1]", strSlotIcon(session, 5));
            Assert.Contains("image no sprite", strSlotIcon(session, 0));
        }

        [Fact]
        public void LoadedSaveDataLosesItsDuplicateApps()
        {
            // A fresh folder holds only a hand-written Progression.json, so the Session loads
            // exactly this data.
            string strSaveFolder = Path.Combine(Path.GetTempPath(), "elledex-tests", System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strSaveFolder);
            // favourites: Map twice, Spells, Collection; the other apps: Pursuits twice
            File.WriteAllText(Path.Combine(strSaveFolder, "Progression.json"),
                "{\"SmartphoneData\": {\"m_liUnlockedApps\": [3, 3, 0], \"m_arFavouriteApps\": [2, 2, 1, 4]}}");
            using Session session = new Session(strSaveFolder);
            session.Run("press ToggleSmartphone");
            // Duplicates are dropped without shifting the rest: Map stays in slot 0, slot 1 no
            // longer shows Map, and Spells stays in slot 2.
            Assert.Contains("image MapIcon", strSlotIcon(session, 0));
            Assert.DoesNotContain("image MapIcon", strSlotIcon(session, 1));
            Assert.Contains("image SpellsIcon", strSlotIcon(session, 2));
            // Slots from 4 on hold the other apps; the second Pursuits is dropped, leaving slot 5
            // empty.
            Assert.Contains("image PursuitsIcon", strSlotIcon(session, 4));
            Assert.Contains("image no sprite", strSlotIcon(session, 5));
        }
    }
}
