/*
 * Start gives each test a Session with a possessed Hero, then drives talks, the shop and held
 * inputs by command. Typing progress is read straight from the TextMeshProUGUI components found by
 * path, using maxVisibleCharacters. After each purchase the tests check the currency amount on the
 * HUD.
 */
using ELLEDEX.DialogueSystem;
using ELLEDEX.UI.Core.GameSettings;
using ELLEDEX.UI.Ingame;
using Example;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The dialogue, typed out and advanced by submit, handing back or on to the shop. The shop's categories,
    /// pages and prices, and buying by holding submit.
    /// </summary>
    public class ShopTests
    {
        private const string c_strSlot = "ShopUI/ShopItemSlots[";

        /// <summary>
        /// Reads the live component so tests can check properties such as maxVisibleCharacters and
        /// colour directly.
        /// </summary>
        private static TextMeshProUGUI Text(string _strPath)
        {
            return GameHost.Find(_strPath).GetComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// Talks and the shop need a player entity, as the "player 1 has no entity" error shows.
        /// The caller owns and disposes the returned Session.
        /// </summary>
        private static Session Start(params string[] _arLines)
        {
            Session session = new Session();
            session.Run("spawn Hero 5 6", "possess Hero 1");
            session.Run(_arLines);
            return session;
        }

        [Fact]
        public void TheMerchantsTalkIsTypedLetterByLetterAdvancedBySubmitAndHandsOnToItsShop()
        {
            using Session session = Start("talk Merchant", "frames 9");
            // The in-game HUD canvas is off while the talk runs and comes back when the shop takes
            // over.
            Assert.False(session.bCanvasOn("IngameHUD"));
            Assert.Contains("text \"Merchant\"", session.Shown("DialogueUI/SpeakerName"));
            TextMeshProUGUI txtDialogue = Text("DialogueUI/Dialogue");
            // After nine frames at the default pace, 11 characters are typed and the done marker
            // is not shown yet.
            Assert.Equal(11, txtDialogue.maxVisibleCharacters);
            Assert.Null(session.Shown("DialogueUI/TextAnimationDoneVisual"));

            // A submit while typing reveals the whole line at once. The next submit advances, and
            // typing starts again from a few letters.
            session.Run("press UISubmit");
            Assert.Equal(txtDialogue.text.Length, txtDialogue.maxVisibleCharacters);
            Assert.NotNull(session.Shown("DialogueUI/TextAnimationDoneVisual"));
            session.Run("press UISubmit");
            Assert.StartsWith("my humble stall", txtDialogue.text);
            Assert.True(txtDialogue.maxVisibleCharacters < 5);
            session.Run("press UISubmit", "press UISubmit");
            Assert.Equal("Have a look at my wares.", txtDialogue.text);
            Assert.True(session.bCanvasOn("DialogueUI"));
            Assert.False(session.bCanvasOn("ShopUI"));

            // Finishing and advancing past the last line closes the dialogue and opens the
            // merchant's shop.
            session.Run("press UISubmit", "press UISubmit");
            Assert.False(session.bCanvasOn("DialogueUI"));
            Assert.True(session.bCanvasOn("ShopUI"));
            Assert.True(session.bCanvasOn("IngameHUD"));
            session.Run("press UICancel");
        }

        [Fact]
        public void TalksEndAndHandBackAlsoWhenTheNextDialogueIsMissing()
        {
            using Session session = Start("talk Owl", "press UISubmit", "press UISubmit");
            Assert.False(session.bCanvasOn("DialogueUI"));
            Assert.True(session.bCanvasOn("IngameHUD"));
            Assert.False(session.bCanvasOn("ShopUI"));
            // the owl has nothing more to say, the merchant only greets again: its offer has no dialogue for later talks
            session.Run("talk Owl");
            Assert.False(session.bCanvasOn("DialogueUI"));
            // Goes through the merchant's first talk into its shop and closes it, so the next talk
            // is a later one with only the greeting.
            session.Run("talk Merchant", "wait 10", "press UISubmit", "wait 5", "press UISubmit", "wait 1", "press UISubmit", "press UICancel", "talk Merchant", "press UISubmit");
            Assert.Contains("\"Back again? Good.\"", session.Shown("DialogueUI/Dialogue"));
            session.Run("press UISubmit");
            Assert.False(session.bCanvasOn("DialogueUI"));
            Assert.True(session.bCanvasOn("IngameHUD"));
            session.Run("press UISubmit");
            Assert.False(session.bCanvasOn("ShopUI"));

            // An unknown speaker, a speaker without a shop, and a new game that drops the
            // possessed Hero each print an error.
            Assert.Contains("error: no speaker named Headmaster", session.Run("talk Headmaster"));
            Assert.Contains("error: Owl has no shop", session.Run("shop Owl"));
            Assert.Contains("error: player 1 has no entity", session.Run("newgame", "talk Owl"));
        }

        [Fact]
        public void TheScrollSpeedSettingPacesTheLettersAndAutoSkipRunsTheWholeTalk()
        {
            // The interval and the auto-skip flag are static and outlive the Session, so finally
            // restores them whether the asserts pass or fail.
            try
            {
                DialogueScrollSpeedSettingPreset.SetShowNextCharacterInterval(0.1f);
                using Session session = Start("talk Owl", "frames 9");
                // At 0.1 s per letter the same nine frames type only 4 characters, against 11 in
                // the first test.
                Assert.Equal(4, Text("DialogueUI/Dialogue").maxVisibleCharacters);
                DialogueScrollSpeedSettingPreset.SetShowNextCharacterInterval(0f);
                session.Run("press UISubmit", "press UISubmit", "talk Merchant");
                Assert.NotNull(session.Shown("DialogueUI/TextAnimationDoneVisual"));

                // Auto-skip carries the merchant's talk through to its shop within five frames,
                // with no submit.
                DialogueUI.s_bAutoSkipDialogues = true;
                session.Run("frames 5");
                Assert.True(session.bCanvasOn("ShopUI"));
                session.Run("press UICancel");
            }
            finally
            {
                DialogueScrollSpeedSettingPreset.SetShowNextCharacterInterval(0.03f);
                DialogueUI.s_bAutoSkipDialogues = false;
            }
        }

        [Fact]
        public void HoldingSubmitBuysWhatThePlayersCanAffordAndTheRestIsRefused()
        {
            using Session session = Start("gain Currency 15", "shop Merchant", "hover " + c_strSlot + "0]/Selectable");
            // Hovering the first slot fills the tooltip, and the white cost means the 15 held
            // cover the price.
            Assert.Contains("\"Potion\"", session.Shown("SmartTooltipUI/ShopItemTooltip/ItemName"));
            Assert.Equal(Color.white, Text(c_strSlot + "0]/ItemCostDisplay/CostAmount").color);
            // A one-second hold buys the Potion: 15 - 5 = 10 left.
            session.Run("hold UISubmit 1");
            Assert.Contains("\"10\"", session.Shown("IngameHUD/Resources/Currency/Amount"));
            // The second slot costs 8, so buying it leaves 10 - 8 = 2.
            session.Run("hover " + c_strSlot + "1]/Selectable", "hold UISubmit 1");
            Assert.Contains("\"2\"", session.Shown("IngameHUD/Resources/Currency/Amount"));

            // The next category's first item costs 20, which the 2 held do not cover. Its cost
            // turns red and no input hint tooltip is offered.
            session.Run("press UISwitchRightSecondary", "hover " + c_strSlot + "0]/Selectable");
            Assert.Contains("\"20\"", session.Shown(c_strSlot + "0]/ItemCostDisplay/CostAmount"));
            Assert.Equal(Color.red, Text(c_strSlot + "0]/ItemCostDisplay/CostAmount").color);
            Assert.Null(session.Shown("SmartTooltipUI/InputHintTooltip"));
            // The hold there buys nothing. After the shop closes and a second passes, the
            // consumable popup shows Tonic.
            session.Run("hold UISubmit 1", "press UICancel", "wait 1");
            Assert.Contains("\"Tonic\"", session.Shown("InfoPopups/ConsumableInfoPopup/ConsumableName"));
            Assert.False(session.bCanvasOn("ShopUI"));
            Assert.Contains("error: the players hold only 2 Currency", session.Run("spend Currency 3"));
        }

        [Fact]
        public void APressOrAShortHoldBuysNothingAndASoldOutItemIsRefused()
        {
            using Session session = Start("gain Currency 30", "shop Merchant", "hover " + c_strSlot + "1]/Selectable", "press UISubmit", "hold UISubmit 0.3");
            Assert.Contains("\"30\"", session.Shown("IngameHUD/Resources/Currency/Amount"));
            Assert.Contains("\"x1\"", session.Shown(c_strSlot + "1]/AmountLimit"));
            // Of two full holds only the first buys: 30 - 8 = 22, after which the slot reads Sold
            // out and x0.
            session.Run("hold UISubmit 1", "hold UISubmit 1");
            Assert.Contains("\"22\"", session.Shown("IngameHUD/Resources/Currency/Amount"));
            Assert.Contains("\"Sold out\"", session.Shown(c_strSlot + "1]/ItemCostDisplay/CostAmount"));
            Assert.Contains("\"x0\"", session.Shown(c_strSlot + "1]/AmountLimit"));

            // the other category has one item, on one page; the shop opens again on its first category
            session.Run("press UISwitchRightPrimary");
            Assert.Contains("image FireScrollIcon RGBA(1.000, 1.000, 1.000, 1.000)", session.Shown(c_strSlot + "0]/ItemIcon"));
            Assert.Null(session.Shown(c_strSlot + "1]"));
            Assert.Null(session.Shown("ShopUI/ItemPageToggleGroup"));
            // Reopening shows the first category again with its stock kept, so the second item is
            // still sold out.
            session.Run("press UICancel", "shop Merchant");
            Assert.Contains("image PotionIcon", session.Shown(c_strSlot + "0]/ItemIcon"));
            Assert.Contains("\"Sold out\"", session.Shown(c_strSlot + "1]/ItemCostDisplay/CostAmount"));
            session.Run("press UICancel");
        }
    }
}
