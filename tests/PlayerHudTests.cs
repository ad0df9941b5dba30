/*
 * Drives a session through text commands and checks each player's in-game HUD. That HUD has a
 * combat panel that appears while the wand is out, with two spell slots, a consumable slot and a
 * ring of extra spells, and a mana circle that sits over the possessed or overriding entity on
 * screen. Each test builds its own session, runs commands through Run, whose returned text carries
 * any error, and reads node state through Shown and bCanvasOn. Waits and frame counts between
 * commands give fades, recoveries and animations time to settle before the assertions read them.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// The player HUD with the possessed entity's spells, and its mana.
    /// </summary>
    public class PlayerHudTests
    {
        /// <summary>
        /// Prefix for the first player's spell panel; slot and extra-spell paths are appended to
        /// it.
        /// </summary>
        private const string c_strPreset = "IngameHUD/PlayerHUD1/CombatHUD/SpellPresetDisplay/";
        /// <summary>
        /// Prefix for the first segment circle of player 1's mana display.
        /// </summary>
        private const string c_strCircle = "IngameHUD/PlayerMana/SpellResourceDisplayP1/ResourceCircles[0]/";

        [Fact]
        public void TheWandShowsTheSpellsTheExtraSpellsGoingRoundAndTheConsumable()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "spell Fireball", "spell Frostbolt", "spell Spark", "spell Quake", "consumable Potion", "possess Hero 1");
            // Possessing alone leaves the combat panel hidden; it fades in once the wand is drawn
            // below.
            Assert.Contains("alpha 0", session.Shown("IngameHUD/PlayerHUD1/CombatHUD"));

            session.Run("wand on");
            Assert.Contains("alpha 1", session.Shown("IngameHUD/PlayerHUD1/CombatHUD"));
            // The first two spells land in slots 0 and 1 and the consumable in slot 3, while Spark
            // and Quake, the third and fourth spells, end up among the extra spells.
            Assert.Contains("image FireballIcon", session.Shown(c_strPreset + "SpellSlots[0]/SpellIcon"));
            Assert.Contains("image FrostboltIcon", session.Shown(c_strPreset + "SpellSlots[1]/SpellIcon"));
            Assert.Contains("image PotionIcon", session.Shown(c_strPreset + "SpellSlots[3]/SpellIcon"));
            // the active extra spell in the middle, the two extra spells around it going round
            Assert.Contains("at 0, 100; image SparkIcon", session.Shown(c_strPreset + "ExtraSpellIcons[2]"));
            // With only two extra spells the three-icon ring repeats Spark on both ends, with
            // Quake between them at index 1.
            Assert.Contains("image QuakeIcon", session.Shown(c_strPreset + "ExtraSpellIcons[1]"));
            Assert.Contains("image SparkIcon", session.Shown(c_strPreset + "ExtraSpellIcons[0]"));

            // A second of waiting lets the rotation finish: Quake moves into the middle position
            // at 0, 100 and Spark shifts to 100, 100.
            session.Run("extraspell previous", "wait 1");
            Assert.Contains("at 0, 100; image QuakeIcon", session.Shown(c_strPreset + "ExtraSpellIcons[1]"));
            Assert.Contains("at 100, 100; image SparkIcon", session.Shown(c_strPreset + "ExtraSpellIcons[2]"));

            // Putting the wand away fades the combat panel out within the two seconds and brings
            // the smartphone panel back.
            session.Run("wand off", "wait 2");
            Assert.Contains("alpha 0", session.Shown("IngameHUD/PlayerHUD1/CombatHUD"));
            Assert.Contains("alpha 1", session.Shown("IngameHUD/PlayerHUD1/SmartphoneHUD"));
        }

        [Fact]
        public void ACastTakesManaAndRecoversAndTooLittleManaIsRefusedWithAWarning()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "spell Fireball", "spell Frostbolt", "possess Hero 1", "wand on");
            // A freshly possessed entity starts with its first circle full.
            Assert.Contains("fill 1", session.Shown(c_strCircle + "Mana"));
            // 960, 540 is where the display sits over Hero; the override test compares against
            // this same point.
            Assert.Contains("at 960, 540", session.Shown("IngameHUD/PlayerMana/SpellResourceDisplayP1"));

            // Twenty frames let the drain animate: one cast lowers the full circle to 0.67 and
            // leaves the slot's recovery overlay partly filled.
            session.Run("cast Slot1", "frames 20");
            Assert.Contains("fill 0.67", session.Shown(c_strCircle + "Mana"));
            Assert.Matches("fill 0\\.\\d+\\]$", session.Shown(c_strPreset + "SpellSlots[0]/SpellRecovery"));
            session.Run("wait 2");
            // Two seconds later the recovery overlay has emptied, so the slot is ready again.
            Assert.EndsWith("fill 0]", session.Shown(c_strPreset + "SpellSlots[0]/SpellRecovery"));

            // 150 max mana fill two segments of the circle; 50 left are too little for a spell
            session.Run("maxmana Hero 150", "cast Slot2", "wait 2");
            // The background fill shows capacity: 0.67 is two thirds of the circle.
            Assert.Contains("fill 0.67", session.Shown(c_strCircle + "Background"));
            // The refused cast reports through Run's text and also pulses the warning, whose alpha
            // is caught mid-fade three frames later.
            Assert.Contains("not cast", session.Run("cast Slot1", "frames 3"));
            Assert.Contains("fill 0.17", session.Shown(c_strCircle + "Mana"));
            Assert.Matches("alpha 0\\.\\d+\\]$", session.Shown(c_strCircle + "Warning"));

            // Setting mana directly to 100 shows at once as half the circle, with no wait.
            session.Run("mana Hero 100");
            Assert.Contains("fill 0.5", session.Shown(c_strCircle + "Mana"));
            // Slot names are checked: the two spells occupy Slot1 and Slot2, and Slot3 is rejected
            // with an error.
            Assert.Contains("error: 'Slot3' is not one of", session.Run("cast Slot3"));
        }

        [Fact]
        public void TheManaFollowsAnOverridePossessionAndComesBack()
        {
            using Session session = new Session();
            // Imp is moved after spawning so that its screen position differs from Hero's.
            session.Run("spawn Hero 5 6", "spawn Imp 5 10", "move Imp 2 0 0", "possess Hero 1", "override Imp");
            // While overriding, the mana display sits over Imp at 1092.3 instead of Hero's 960.
            Assert.Contains("at 1092.3, 540", session.Shown("IngameHUD/PlayerMana/SpellResourceDisplayP1"));
            // An entity held by player 1 cannot also be overridden.
            Assert.Contains("error: Hero is already controlled by player 1", session.Run("override Hero"));
            session.Run("override off");
            // Ending the override returns the display to Hero's point.
            Assert.Contains("at 960, 540", session.Shown("IngameHUD/PlayerMana/SpellResourceDisplayP1"));
        }

        [Fact]
        public void TheConsumableSlotGreysWhileTheConsumableCannotBeUsed()
        {
            using Session session = new Session();
            // Switching usability off after the wand is out greys slot 3 to half alpha and swaps
            // in the unusable icon.
            session.Run("spawn Hero 5 6", "consumable Potion", "possess Hero 1", "wand on", "consumableusable off");
            Assert.Contains("alpha 0.5", session.Shown(c_strPreset + "SpellSlots[3]"));
            Assert.Contains("image PotionUnusableIcon", session.Shown(c_strPreset + "SpellSlots[3]/SpellIcon"));
            // Only on or off is accepted as the argument.
            Assert.Contains("error: consumableusable takes on or off", session.Run("consumableusable maybe"));
            session.Run("consumableusable on");
            Assert.Contains("alpha 1", session.Shown(c_strPreset + "SpellSlots[3]"));
            Assert.Contains("image PotionIcon", session.Shown(c_strPreset + "SpellSlots[3]/SpellIcon"));

            // in coop the other holder of the same consumable keeps its own usable state
            session.Run("coop on", "spawn Friend 5 6", "possess Friend 2", "wand on 2", "consumableusable off", "consumable Potion 2");
            // Player 2's slot 3 stays at full alpha, although the off switch ran before player 2
            // got the potion.
            Assert.Contains("SpellSlots[3] [alpha 1]", session.Shown("IngameHUD/PlayerHUD2/CombatHUD/SpellPresetDisplay/SpellSlots[3]"));
        }

        [Fact]
        public void PlayerTwosHudShowsInCoopWithItsOwnSpells()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "spawn Friend 5 6", "spell Fireball", "possess Hero 1");
            // Outside coop the second player's HUD canvas stays off and possession by player 2 is
            // refused.
            Assert.False(session.bCanvasOn("IngameHUD/PlayerHUD2"));
            Assert.Contains("error: player 2 plays only in coop", session.Run("possess Friend 2"));

            // Spell and wand commands take a trailing player number; here they go to player 2.
            session.Run("coop on", "spell Gust 2", "possess Friend 2", "wand on 2");
            Assert.True(session.bCanvasOn("IngameHUD/PlayerHUD2"));
            Assert.Contains("image GustIcon", session.Shown("IngameHUD/PlayerHUD2/CombatHUD/SpellPresetDisplay/SpellSlots[0]/SpellIcon"));
            // Player 1 never drew the wand, so its combat panel stays hidden while player 2's
            // shows.
            Assert.Contains("alpha 0", session.Shown("IngameHUD/PlayerHUD1/CombatHUD"));
        }
    }
}
