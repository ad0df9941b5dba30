/*
 * OpenSpellsApp gives each test a possessed Hero with a wand and the listed pickups, clears their
 * popups and opens the spells app. The tests then edit slots by drag, click and held inputs.
 * Results are checked in the app and, after toggling back out through the home screen, in the
 * HUD's spell preset display.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The spells app edits the player's spells, artifacts and consumable.
    /// </summary>
    public class SpellsAppTests
    {
        /// <summary>
        /// Path prefixes for the app's slots and for the HUD display that mirrors them.
        /// </summary>
        private const string c_strApp = "SmartphoneApps/SpellsApp/";
        private const string c_strHud = "IngameHUD/PlayerHUD1/CombatHUD/SpellPresetDisplay/";

        /// <summary>
        /// The player picks up the items, each pickup's popup is dismissed by the phone's toggle, and the spells app opens.
        /// </summary>
        private static Session OpenSpellsApp(params string[] _arPickups)
        {
            Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1", "wand on");
            session.Run(_arPickups);
            // Loops while any InfoPopups line has its canvas on, for at most 20 rounds, so a popup
            // that never closes cannot hang the test.
            for (int i = 0; i < 20 && session.iCount("InfoPopups", "canvas on") > 0; i++)
            {
                session.Run("press ToggleSmartphone", "frames 2");
            }
            session.Run("press ToggleSmartphone", "press AppShortcut1");
            return session;
        }

        [Fact]
        public void ASpellDraggedOntoAnotherSwapsThemAndTheHudFollows()
        {
            using Session session = OpenSpellsApp("spell Fireball", "spell Frostbolt");
            session.Run("drag " + c_strApp + "ActionSpellSlots[0] " + c_strApp + "ActionSpellSlots[1]");
            Assert.Contains("image FrostboltIcon", session.Shown(c_strApp + "ActionSpellSlots[0]/SpellIcon"));

            // the app closes to the phone's home screen, which closes to the HUD
            session.Run("press ToggleSmartphone", "press ToggleSmartphone");
            // The HUD shows the swap after the app closes: Frostbolt first, Fireball second.
            Assert.Contains("image FrostboltIcon", session.Shown(c_strHud + "SpellSlots[0]/SpellIcon"));
            Assert.Contains("image FireballIcon", session.Shown(c_strHud + "SpellSlots[1]/SpellIcon"));
        }

        [Fact]
        public void AnExtraSpellOnTheSecondPageGoesIntoAnActionSlot()
        {
            using Session session = OpenSpellsApp("spell Fireball", "spell Frostbolt", "spell Spark", "spell Quake", "spell Gust", "spell Hail");
            // Quake leads the first page of extra spells, and the next page holds Hail alone.
            Assert.Contains("image QuakeIcon", session.Shown(c_strApp + "ExtraSpellListDisplay/GridSlots[0]/SpellIcon"));
            session.Run("click " + c_strApp + "ExtraSpellListDisplay/NextPageButton");
            Assert.Contains("image HailIcon", session.Shown(c_strApp + "ExtraSpellListDisplay/GridSlots[0]/SpellIcon"));
            Assert.Null(session.Shown(c_strApp + "ExtraSpellListDisplay/GridSlots[1]"));

            // Dropping that extra spell on action slot 1 puts Hail there in the HUD too.
            session.Run("drag " + c_strApp + "ExtraSpellListDisplay/GridSlots[0] " + c_strApp + "ActionSpellSlots[1]", "press ToggleSmartphone", "press ToggleSmartphone");
            Assert.Contains("image HailIcon", session.Shown(c_strHud + "SpellSlots[1]/SpellIcon"));
        }

        [Fact]
        public void TheCompanionInspectorShowsTheCompanionUntilHoldingReleaseLetsItGo()
        {
            using Session session = OpenSpellsApp("spell Partner", "spawn Imp 5 10", "companion Imp");
            Assert.NotNull(session.Shown(c_strApp + "CompanionInspector/Icon"));
            session.Run("hover " + c_strApp + "CompanionInspector/Selectable");
            Assert.Contains("text \"Hold to release\"", session.Shown("SmartTooltipUI/InputHintTooltip/InputHints[0]/Action"));
            // A two-second hold of ReleaseCompanion lets the Imp go, after which the inspector has
            // no icon.
            session.Run("hold ReleaseCompanion 2", "hover");
            Assert.Null(session.Shown(c_strApp + "CompanionInspector/Icon"));
        }

        [Fact]
        public void DropAllEmptiesEveryArtifactIndicatorAndHoldingDropOverTheConsumableDropsIt()
        {
            using Session session = OpenSpellsApp("spell Fireball", "spell Frostbolt", "spell Spark", "artifact Ember Fireball", "artifact Ash Spark", "consumable Potion");
            // Before the drop, the first extra slot's indicator is visible.
            Assert.DoesNotContain("alpha 0", session.Shown(c_strApp + "FirstExtraSpellSlot/ArtifactIndicator/Indicators[0]"));

            // Dropping all sets each checked indicator to alpha 0 and removes the button itself.
            session.Run("click " + c_strApp + "DropAllArtifactsButton");
            Assert.Contains("alpha 0", session.Shown(c_strApp + "ActionSpellSlots[0]/ArtifactIndicator/Indicators[0]"));
            Assert.Contains("alpha 0", session.Shown(c_strApp + "FirstExtraSpellSlot/ArtifactIndicator/Indicators[0]"));
            Assert.Null(session.Shown(c_strApp + "DropAllArtifactsButton"));

            session.Run("hover " + c_strApp + "ConsumableSlot", "hold DropConsumable 2", "hover", "press ToggleSmartphone", "press ToggleSmartphone");
            // The HUD's consumable slot, read from its own dump, is a single dimmed line with
            // nothing under it, and the artifact inventory is gone too.
            Assert.Equal(c_strHud + "SpellSlots[3] [alpha 0.5]", session.Host.Show(c_strHud + "SpellSlots[3]").Trim());
            Assert.True(session.bCanvasOn("IngameHUD/PlayerHUD1"));
            Assert.Null(session.Shown("IngameHUD/PlayerHUD1/CombatHUD/ArtifactInventory"));
        }
    }
}
