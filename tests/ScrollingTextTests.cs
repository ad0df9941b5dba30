/*
 * Each test starts a fresh Session, drives it with commands, then counts or reads the dump lines
 * under IngameHUD/Combat, where each scrolling message appears as a clone of its prefab. The tests
 * cover damage, healing and multiplied numbers, element icons, how long the messages last, and the
 * pause menu's HUD toggles.
 */
using Xunit;

namespace Tests
{
    /// <summary>
    /// Scrolling combat text over the entities, and the pause menu's options for it.
    /// </summary>
    public class ScrollingTextTests
    {
        [Fact]
        public void HitsShowTheirDamageScaledByItAndHealsAndVulnerableHitsTheirOwnUntilReleased()
        {
            using Session session = new Session();
            session.Run("spawn Goblin 100 100", "move Goblin 2 0 0", "damage Goblin 8", "damage Goblin 60 Fire");
            // Both hits spawn a DamageDefault clone at the same screen spot, and the pattern stops
            // before the scale, so both count.
            Assert.Equal(2, session.iCount("IngameHUD/Combat", "DamageDefault\\(Clone\\) \\[at 1092.3, 640"));
            Assert.Equal(1, session.iCount("IngameHUD/Combat", "DamageDefault\\(Clone\\) \\[at 1092.3, 640; scale 1.6\\]"));
            Assert.Equal(1, session.iCount("IngameHUD/Combat", "Icon \\[image FireIcon"));

            // With the multiplier at 2, the 5 Frost hit shows as 10 in a DamageIncreased clone,
            // while the heal shows its 20.
            session.Run("damagemultiplier Goblin 2", "damage Goblin 5 Frost", "heal Goblin 20");
            Assert.Contains("text \"10\"", session.Shown("IngameHUD/Combat/DamageIncreased(Clone)/Text"));
            Assert.Contains("text \"20\"", session.Shown("IngameHUD/Combat/PositiveHitpointDefault(Clone)/Text"));

            session.Run("wait 1");
            // The pattern matches any non-empty line, so a count of 1 leaves only the Combat
            // object's own line.
            Assert.Equal(1, session.iCount("IngameHUD/Combat", "."));
        }

        [Fact]
        public void AHealAtFullHealthShowsNoMessage()
        {
            using Session session = new Session();
            session.Run("spawn Goblin 100 100", "heal Goblin 20");
            Assert.Equal(1, session.iCount("IngameHUD/Combat", "."));
        }

        [Fact]
        public void BlockedEffectsKeywordsAndDamageNumbersFollowThePauseMenusOptions()
        {
            using Session session = new Session();
            session.Run("spawn Goblin 100 100", "immune Goblin Burning", "effect Goblin Burning 2", "effect Goblin Frozen 2");
            // Session starts with keyword and condition messages off, so neither effect prints
            // anything.
            Assert.Equal(1, session.iCount("IngameHUD/Combat", "."));

            // The three clicks turn condition and application messages on and damage numbers,
            // which Session starts on, off.
            session.Run("press TogglePause", "click PauseUI/Options/HUDOptionsToggles/ConditionMessagesToggle",
                "click PauseUI/Options/HUDOptionsToggles/ApplicationMessagesToggle", "click PauseUI/Options/HUDOptionsToggles/DamageNumbersToggle", "press TogglePause");
            session.Run("effect Goblin Burning 2", "effect Goblin Ashen 2", "damage Goblin 5");
            Assert.Contains("text \"Immune to Burning\"", session.Shown("IngameHUD/Combat/EffectBlockedMessage(Clone)/Text"));
            Assert.Contains("text \"Ashen\"", session.Shown("IngameHUD/Combat/KeywordMessage(Clone)/Text"));
            Assert.Null(session.Shown("IngameHUD/Combat/DamageDefault(Clone)"));
        }
    }
}
