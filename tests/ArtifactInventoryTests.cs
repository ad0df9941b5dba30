/*
 * Checks in one session that artifacts gained by a possessed hero with a wand fill the combat
 * HUD's artifact slots and light the view-artefacts hint. It also checks that the imprinted
 * artifact is the only one a new run starts with. Abandoning the run from the pause menu then
 * hides the inventory and the hint but keeps the imprint.
 */
using Example;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The artifact inventory and the imprinted artifact on the player HUD.
    /// </summary>
    public class ArtifactInventoryTests
    {
        private const string c_strHud = "IngameHUD/PlayerHUD1/CombatHUD/";
        private const string c_strViewArtefactsHint = "IngameHUD/PlayerHUD1/SmartphoneHUD/ViewArtefactsInputHint";

        [Fact]
        public void TheLastArtifactsShowARunStartsWithTheImprintedOneAndAbandoningItLosesThem()
        {
            using Session session = new Session();
            session.Run("spawn Hero 5 6", "spell Fireball", "spell Frostbolt", "possess Hero 1", "wand on");
            Assert.Null(session.Shown(c_strHud + "ArtifactInventory"));
            Assert.False(GameHost.Find(c_strViewArtefactsHint).activeSelf);
            session.Run("artifact Ember Fireball", "artifact Ash Fireball", "artifact Soot Frostbolt", "artifact Coal Frostbolt");
            // Four artifacts were taken, but slot 0 holds Ash, the second, and slot 2 holds Coal,
            // the fourth, so the first, Ember, has dropped out of the slots.
            Assert.Contains("image AshIcon", session.Shown(c_strHud + "ArtifactInventory/ArtifactSlots[0]/Icon"));
            Assert.Contains("image CoalIcon", session.Shown(c_strHud + "ArtifactInventory/ArtifactSlots[2]/Icon"));
            // Nothing is imprinted yet, so the imprint is drawn at alpha 0 rather than left out of
            // what is shown.
            Assert.Contains("alpha 0", session.Shown(c_strHud + "ImprintedArtifact"));
            Assert.True(GameHost.Find(c_strViewArtefactsHint).activeSelf);

            session.Run("imprint Soot");
            Assert.Contains("image SootIcon", session.Shown(c_strHud + "ImprintedArtifact/Icon"));

            session.Run("seed R1");
            Assert.Contains("image SootIcon", session.Shown(c_strHud + "ArtifactInventory/ArtifactSlots[0]/Icon"));
            Assert.Null(session.Shown(c_strHud + "ArtifactInventory/ArtifactSlots[1]"));

            session.Run("press TogglePause", "click PauseUI/PauseButtons/AbandonRunButton");
            Assert.Null(session.Shown(c_strHud + "ArtifactInventory"));
            Assert.Contains("image SootIcon", session.Shown(c_strHud + "ImprintedArtifact/Icon"));
            Assert.False(GameHost.Find(c_strViewArtefactsHint).activeSelf);
        }
    }
}
