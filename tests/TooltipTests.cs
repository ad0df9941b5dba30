/*
 * Checks the smart tooltip's content and placement by pointing and hovering over phone UI through
 * a Session. Shown returns a path with its state in brackets, or the bare path when there is
 * nothing to add. iCount counts matches of a pattern in a shown subtree. The tests cover an app
 * slot's name and input hints, where the tooltip opens relative to the pointer, the spell
 * tooltip's artifact pages, the info button and imprinted artifact, and the held consumable.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The smart tooltip.
    /// </summary>
    public class TooltipTests
    {
        [Fact]
        public void AHoveredAppShowsItsNameAndInputHintsWhereThePointerIs()
        {
            using Session session = new Session();
            // The pointer is placed before the hover so the tooltip's position can be compared
            // with it.
            session.Run("press ToggleSmartphone", "pointer 1500 900", "hover SmartphoneUI/AppSlots[1]");
            // The tooltip root sits at the pointer's coordinates, and its canvas is on while a
            // filled slot is hovered.
            Assert.Equal("SmartTooltipUI [at 1500, 900; canvas on]", session.Shown("SmartTooltipUI"));
            Assert.Contains("text \"Map\"", session.Shown("SmartTooltipUI/SmartphoneAppTooltip/Title"));
            Assert.Contains("text \"Open\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHints[0]/Action"));
            // Only the first input hint keeps the name InputHints[0]; the next one is a clone.
            Assert.Contains("text \"Hold to move\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHint(Clone)/Action"));
            // near the upper right corner it opens to the lower left
            Assert.Contains("at -100, -100", session.Shown("SmartTooltipUI/FirstLevel"));

            // Moving the pointer alone moves the open tooltip, with no new hover.
            session.Run("pointer 200 100");
            Assert.Equal("SmartTooltipUI [at 200, 100; canvas on]", session.Shown("SmartTooltipUI"));
            // Away from that corner FirstLevel has no offset, so Shown returns just its path.
            Assert.Equal("SmartTooltipUI/FirstLevel", session.Shown("SmartTooltipUI/FirstLevel"));

            // an empty slot has no tooltip
            session.Run("hover SmartphoneUI/AppSlots[5]");
            // Hovering an empty slot turns the tooltip's canvas off.
            Assert.False(session.bCanvasOn("SmartTooltipUI"));
        }

        [Fact]
        public void ASpellShowsFiveArtifactsAPageAndThePagesGoRound()
        {
            using Session session = new Session();
            session.Run("spell Fireball");
            // Six artifacts for one spell need two pages of five; each is followed by a phone
            // toggle, so with the first press below the phone has been toggled seven times.
            foreach (string strArtifact in new[] { "Ember", "Ash", "Soot", "Coal", "Flint", "Tinder" })
            {
                session.Run("artifact " + strArtifact + " Fireball", "press ToggleSmartphone");
            }
            session.Run("press ToggleSmartphone", "frames 2", "press AppShortcut1", "hover SmartphoneApps/SpellsApp/ActionSpellSlots[0]");
            Assert.Contains("text \"Fireball\"", session.Shown("SmartTooltipUI/SpellTooltip/SpellName"));
            // The second argument is matched as a pattern; the first page shows five artifact
            // images, the fifth being Flint.
            Assert.Equal(5, session.iCount("SmartTooltipUI/SpellArtifactsTooltip", "ArtifactImages"));
            Assert.Contains("text \"Flint\"", session.Shown("SmartTooltipUI/ArtifactTooltips[4]/ArtifactName"));
            // Read through the host directly; the hint appears because the spell holds more
            // artifacts than fit one page.
            Assert.Contains("text \"More artifacts\"", session.Host.Show("SmartTooltipUI/InputHintTooltip"));

            session.Run("press SwitchArtifactPage");
            // The second page holds only the sixth artifact, Tinder, at index 0; brackets in the
            // pattern are escaped.
            Assert.Equal(1, session.iCount("SmartTooltipUI/SpellArtifactsTooltip", "ArtifactImages\\[0\\] \\[image TinderIcon"));
            Assert.Equal(1, session.iCount("SmartTooltipUI/SpellArtifactsTooltip", "ArtifactImages"));
            Assert.Contains("text \"Tinder\"", session.Shown("SmartTooltipUI/ArtifactTooltips[0]/ArtifactName"));

            session.Run("press SwitchArtifactPage");
            // A further press goes from the last page back to the first, which starts with Ember.
            Assert.Equal(1, session.iCount("SmartTooltipUI/SpellArtifactsTooltip", "ArtifactImages\\[0\\] \\[image EmberIcon"));
        }

        [Fact]
        public void TheInfoButtonAndTheImprintedArtifactShowTheirTooltips()
        {
            using Session session = new Session();
            session.Run("imprint Ember", "press ToggleSmartphone", "press AppShortcut1");
            // Before Reclaim is learned, the imprint inspector can't be reached by the pointer
            // even with an artifact imprinted.
            Assert.Contains("error: the pointer cannot reach Selectable", session.Run("hover SmartphoneApps/SpellsApp/ArtifactImprintInspector/Selectable"));

            // The phone is closed before Reclaim is learned, then toggled open, closed and open
            // again before the Spells app is opened.
            session.Run("press ToggleSmartphone", "spell Reclaim", "press ToggleSmartphone", "press ToggleSmartphone", "press AppShortcut1", "hover SmartphoneApps/SpellsApp/InfoButton/Selectable");
            Assert.Contains("text \"Spells\"", session.Shown("SmartTooltipUI/InfoButtonTooltip/Title"));

            session.Run("hover SmartphoneApps/SpellsApp/ArtifactImprintInspector/Selectable");
            // Hovering another element replaces the info button's tooltip instead of adding to it.
            Assert.Null(session.Shown("SmartTooltipUI/InfoButtonTooltip"));
            Assert.Contains("text \"Ember\"", session.Shown("SmartTooltipUI/ImprintArtifactTooltip/Title"));
            Assert.Contains("text \"Hold to clear\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHints[0]/Action"));
        }

        [Fact]
        public void TheHeldConsumableShowsItsOwnTooltip()
        {
            using Session session = new Session();
            // Two frames run after the consumable is given, before the phone is opened.
            session.Run("consumable Potion", "frames 2", "press ToggleSmartphone", "press AppShortcut1", "hover SmartphoneApps/SpellsApp/ConsumableSlot");
            Assert.Contains("text \"Potion\"", session.Shown("SmartTooltipUI/ConsumableTooltip/Name"));
            // The consumable slot shows only the consumable tooltip, not the spell tooltip.
            Assert.Null(session.Shown("SmartTooltipUI/SpellTooltip"));
            Assert.Contains("text \"Hold to drop\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHints[0]/Action"));
        }
    }
}
