/*
 * Tests the players' health displays under IngameHUD/PlayerHealth by counting shown nodes with
 * regular expressions. The counts cover health fragments, shield fragments and the health
 * containers that hold them. The tests check that possession creates a display and that damage,
 * healing, shield and maximum health change the counts. They also check that coop adds player 2's
 * own display, which events reach the display, and that a bad command prints an error without
 * stopping the session.
 */
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using Example;
using LB_Utility.Unity.EventManager;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The players' health and shield.
    /// </summary>
    public class PlayerHealthTests
    {
        private const string c_strP1 = "IngameHUD/PlayerHealth/HealthDisplayP1";
        private const string c_strP2 = "IngameHUD/PlayerHealth/HealthDisplayP2";
        /// <summary>
        /// iCount matches these patterns below the given display path. This one finds Fragments
        /// entries under a node whose name starts with Health.
        /// </summary>
        private const string c_strHealthFragment = @"/Health[^/]*/Fragments\[";
        private const string c_strShieldFragment = @"/Shield[^/]*/Fragments\[";
        /// <summary>
        /// Anchored at the end, so it counts the Health nodes directly under HealthDisplayP1, with
        /// or without a bracketed state, and not the fragments below them.
        /// </summary>
        private const string c_strHealthContainer = @"HealthDisplayP1/Health[^/]*( \[.*)?$";

        [Fact]
        public void PossessionShowsHealthAsFragmentsThatDamageAndShieldChange()
        {
            using Session session = new Session();
            Assert.Null(session.Shown(c_strP1));

            // Spawn Hero 5 6 3 shows 5 health and 3 shield fragments. The heal below stops at 6,
            // so 3 containers means one container per two points of maximum health.
            session.Run("spawn Hero 5 6 3", "possess Hero 1");
            Assert.Equal(5, session.iCount(c_strP1, c_strHealthFragment));
            Assert.Equal(3, session.iCount(c_strP1, c_strShieldFragment));
            Assert.Equal(3, session.iCount(c_strP1, c_strHealthContainer));

            // the shield takes damage first
            session.Run("damage Hero 2");
            Assert.Equal(5, session.iCount(c_strP1, c_strHealthFragment));
            Assert.Equal(1, session.iCount(c_strP1, c_strShieldFragment));
            // Trace: damage 2 takes the shield from 3 to 1. Damage 3 takes that last shield point
            // and 2 health, from 5 to 3.
            session.Run("damage Hero 3");
            Assert.Equal(3, session.iCount(c_strP1, c_strHealthFragment));
            Assert.Equal(0, session.iCount(c_strP1, c_strShieldFragment));

            // Healing 10 stops at 6 fragments, and shield 4 shows 4 shield fragments.
            session.Run("heal Hero 10", "shield Hero 4");
            Assert.Equal(6, session.iCount(c_strP1, c_strHealthFragment));
            Assert.Equal(4, session.iCount(c_strP1, c_strShieldFragment));
            // Without coop no display for player 2 shows.
            Assert.Null(session.Shown(c_strP2));
        }

        [Fact]
        public void PlayerTwoHasADisplayOfItsOwnThatLeavingCoopHides()
        {
            using Session session = new Session();
            session.Run("coop on", "spawn Hero 4 4", "spawn Buddy 2 8", "possess Hero 1", "possess Buddy 2");
            Assert.Equal(4, session.iCount(c_strP1, c_strHealthFragment));
            Assert.Equal(2, session.iCount(c_strP2, c_strHealthFragment));

            // Damage to Buddy changes only player 2's display.
            session.Run("damage Buddy 1");
            Assert.Equal(1, session.iCount(c_strP2, c_strHealthFragment));
            Assert.Equal(4, session.iCount(c_strP1, c_strHealthFragment));

            session.Run("coop off");
            Assert.Null(session.Shown(c_strP2));
            Assert.NotNull(session.Shown(c_strP1));
        }

        [Fact]
        public void MoreMaximumHealthAddsContainersAndLessHidesThem()
        {
            using Session session = new Session();
            // Possess without a player number fills player 1's display.
            session.Run("spawn Hero 2 2 1", "possess Hero");
            Assert.Equal(1, session.iCount(c_strP1, c_strHealthContainer));

            // Containers follow half the maximum health, rounded up: 2 gives 1, 7 gives 4, and 3
            // below gives 2. Healing 5 from 2 fills all 7 fragments.
            session.Run("maxhealth Hero 7", "heal Hero 5");
            Assert.Equal(4, session.iCount(c_strP1, c_strHealthContainer));
            Assert.Equal(7, session.iCount(c_strP1, c_strHealthFragment));
            // new containers stand after the ones of the scene, before the shield
            string strShown = session.Host.Show(c_strP1);
            // These compare positions in Show's text. The added clones come after the scene's
            // HealthFragmentContainers[1] and before the shield containers.
            Assert.True(strShown.LastIndexOf("HealthFragmentContainer(Clone)") < strShown.IndexOf("/ShieldFragmentContainers"));
            Assert.True(strShown.IndexOf("/HealthFragmentContainers[1]") < strShown.IndexOf("HealthFragmentContainer(Clone)"));

            // Lowering the maximum to 3 hides containers down to 2 and drops health to 3.
            session.Run("maxhealth Hero 3");
            Assert.Equal(2, session.iCount(c_strP1, c_strHealthContainer));
            Assert.Equal(3, session.iCount(c_strP1, c_strHealthFragment));
        }

        [Fact]
        public void EventsReachOnlyTheListenersOfTheirOwnType()
        {
            using Session session = new Session();
            session.Run("spawn Hero 3 3");
            Entity hero = GameHost.Find("World/Hero").GetComponent<Entity>();

            // Neither a bare PlayerEntityEvent nor a GeneralGameEvent creates the display or turns
            // the HUD off.
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerEntityEvent { m_entitySender = hero });
            UnityEventManager<GeneralGameEvent>.Instance.TriggerEvent(new GeneralGameEvent());
            Assert.Null(session.Shown(c_strP1));
            Assert.True(session.bCanvasOn("IngameHUD"));

            // A possession event sent through the PlayerEntityEvent manager, with the controller
            // for player index 0, fills player 1's display with the hero's 3 fragments.
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerPossessionEvent { m_entitySender = hero, m_entityController = EntityPossessionManager.Instance.GetPlayerController(0) });
            Assert.Equal(3, session.iCount(c_strP1, c_strHealthFragment));
        }

        [Fact]
        public void ABadCommandPrintsWhyAndTheSessionGoesOn()
        {
            using Session session = new Session();
            // Errors do not stop the run: a misspelt command, an unknown entity, a value that is
            // not a number and a player other than 1 or 2 each print a reason. The last possess
            // still works and shows the hero's 4 fragments.
            string strOutput = session.Run("damag Hero 1", "possess Nobody", "spawn Hero 4 four", "spawn Hero 4 4", "possess Hero 3", "possess Hero");
            Assert.Contains("error: unknown command 'damag'", strOutput);
            Assert.Contains("error: no entity named Nobody", strOutput);
            Assert.Contains("error: 'four' is not a number", strOutput);
            Assert.Contains("error: player is 1 or 2", strOutput);
            Assert.Equal(4, session.iCount(c_strP1, c_strHealthFragment));
        }
    }
}
