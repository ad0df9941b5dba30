/*
 * Checks the queue of info popups. One popup is up at a time, and the next waits until the current
 * one has run out and faded. The order follows each kind's priority value rather than arrival. A
 * customization piece is held back outside a dungeon, and the smartphone toggle dismisses the
 * popup on screen.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The info popups and their queue.
    /// </summary>
    public class PopupTests
    {
        [Fact]
        public void PopupsQueueAndShowOneAfterTheOtherLowestPriorityFirst()
        {
            using Session session = new Session();
            // Two frames let the queue pick its first popup; the artifact is up while the spell
            // and the consumable wait.
            session.Run("artifact Ember Fireball", "consumable Potion", "spell Frostbolt", "frames 2");
            Assert.True(session.bCanvasOn("InfoPopups/ArtifactInfoPopup"));
            Assert.Contains("text \"Ember\"", session.Shown("InfoPopups/ArtifactInfoPopup/Name"));
            Assert.False(session.bCanvasOn("InfoPopups/SpellInfoPopup"));

            // the spell came after the potion but has the lower priority value
            session.Run("wait 15");
            // Fifteen seconds are enough for the artifact popup to run out and hand over to the
            // next in the queue.
            Assert.False(session.bCanvasOn("InfoPopups/ArtifactInfoPopup"));
            Assert.True(session.bCanvasOn("InfoPopups/SpellInfoPopup"));
            Assert.Contains("text \"Frostbolt\"", session.Shown("InfoPopups/SpellInfoPopup/Name"));
            Assert.False(session.bCanvasOn("InfoPopups/ConsumableInfoPopup"));

            session.Run("wait 15");
            Assert.True(session.bCanvasOn("InfoPopups/ConsumableInfoPopup"));
            Assert.Contains("text \"Potion\"", session.Shown("InfoPopups/ConsumableInfoPopup/ConsumableName"));

            // it fades out
            session.Run("wait 13.5");
            // 13.5 seconds into its display the consumable popup is still on but partly faded; two
            // seconds later it is gone.
            Assert.Matches("canvas on; alpha 0\\.[1-9]", session.Shown("InfoPopups/ConsumableInfoPopup"));
            session.Run("wait 2");
            Assert.False(session.bCanvasOn("InfoPopups/ConsumableInfoPopup"));
        }

        [Fact]
        public void APieceWaitsOutsideDungeonsAndHoldsBackTheQueueUntilAFloorComesFirst()
        {
            using Session session = new Session();
            // The piece is queued before the stat upgrade, and with no floor entered neither of
            // them shows, so the waiting piece holds back what comes after it.
            session.Run("seed AB12", "piece RedHat", "statmod Vigor", "frames 2");
            Assert.False(session.bCanvasOn("InfoPopups/CustomizationPieceInfoPopUp"));
            Assert.False(session.bCanvasOn("InfoPopups/StatUpgradeInfoPopup"));

            // Entering a floor puts the floor popup up ahead of the waiting ones.
            session.Run("floor Crypt", "frames 2");
            Assert.True(session.bCanvasOn("InfoPopups/FloorEnteredPopup"));
            Assert.Contains("text \"Crypt\"", session.Shown("InfoPopups/FloorEnteredPopup/FloorName"));
        }

        [Fact]
        public void ThePhonesToggleDismissesThePopupThatIsUp()
        {
            using Session session = new Session();
            session.Run("statmod Vigor", "frames 2");
            Assert.Contains("text \"Vigor\"", session.Shown("InfoPopups/StatUpgradeInfoPopup/Name"));
            // The toggle closes the popup and is used up by that, so the phone does not open.
            session.Run("press ToggleSmartphone");
            Assert.False(session.bCanvasOn("InfoPopups/StatUpgradeInfoPopup"));
            Assert.False(session.bCanvasOn("SmartphoneUI"));
            // Without a seed command there is no dungeon, so a floor cannot be entered.
            Assert.Contains("error: no dungeon", session.Run("floor Crypt"));
        }
    }
}
