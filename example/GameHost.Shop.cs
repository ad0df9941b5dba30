/*
 * Sets up the hub's dialogue and shop: it adds a ShopManager to [Managers], creates the dialogue
 * and shop screens, places the owl and the merchant under a "Speakers" root, and fills the
 * merchant's assortment from s_arShopCategories. Every private field is written by name through
 * SceneBuilder.Set and read through SceneBuilder.Get. The "talk" and "shop" commands look up a
 * speaker by its object name under "Speakers" and act for the entity that player 1 possesses.
 * BuildShop must therefore have run before either command can find a speaker.
 */
using System.Collections.Generic;
using ELLEDEX.Consumables;
using ELLEDEX.DialogueSystem;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.GameConstants;
using ELLEDEX.GenericGameEvents;
using ELLEDEX.PlayerProgression;
using ELLEDEX.Shop;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The dialogue and shop screens, the hub's speakers with their dialogues and the merchant's assortment as the scene
    /// holds them, and the commands that talk to a speaker and open a shop.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The merchant's assortment by category: item, price in currency, how many it sells (0: no limit).
        /// </summary>
        private static readonly (string, (string, int, int)[])[] s_arShopCategories =
        {
            ("Potions", new[] { ("Potion", 5, 0), ("Tonic", 8, 1), ("Elixir", 20, 0) }),
            ("Scrolls", new[] { ("FireScroll", 3, 0) }),
        };

        private void BuildShop(SceneBuilder _builder)
        {
            _builder.Add(Find("[Managers]"), typeof(ShopManager));

            DialogueUI dialogueUI = _builder.Create<DialogueUI>("DialogueUI", null);
            // Advancing a dialogue line uses UISubmit, the same action as the shop's buy hint
            // below.
            SceneBuilder.Set(dialogueUI, "m_iNextDialogueLineAction", RewiredConsts.Actions.UISubmit);

            ShopUI shopUI = _builder.Create<ShopUI>("ShopUI", null);
            // The raycaster lets bReachedByPointer see the shop's buttons and toggles, so the
            // click command can press them.
            shopUI.gameObject.AddComponent<GraphicRaycaster>();
            // Category buttons are laid out under the toggle group's own transform.
            SceneBuilder.Set(shopUI, "m_rtCategoryLayout", ((Component)SceneBuilder.Get(shopUI, "m_categoryPageToggleGroup")).transform);
            InputHint(SceneBuilder.Get(shopUI, "m_buyItemInputSO"), "Hold to buy", RewiredConsts.Actions.UISubmit);
            // The currency sprite is made in code and named, so Show lists shop images as
            // "CurrencyIcon" rather than "no sprite".
            ShopConstants.ResourceSprite currencySprite = new ShopConstants.ResourceSprite { m_eResourceType = PlayerResources.ResourceType.Currency, m_sprite = new Sprite { name = "CurrencyIcon" } };
            SceneBuilder.Set(SceneBuilder.Get(shopUI, "m_shopConstants"), "m_arResourceSprites", new[] { currencySprite });

            // The speakers of the hub: the owl says one thing once; the merchant greets, then offers its wares, which
            // opens its shop; the later talks have no second dialogue.
            Transform tSpeakers = _builder.Create("Speakers", null).transform;
            // The owl has one flow with a first-encounter dialogue and no loop dialogue.
            Speaker(_builder, tSpeakers, "Owl", Flow(Dialogue("OwlHint", "Hoo! Spend your coins wisely, little mage."), null));
            // This one instance becomes the merchant's second flow and also the opener's
            // m_openShopDialogueSO, so both refer to the same asset.
            Dialogue_SO waresDialogueSO = Dialogue("MerchantWares", "Have a look at my wares.");
            DialogueSpeaker merchant = Speaker(_builder, tSpeakers, "Merchant",
                Flow(Dialogue("MerchantHello", "Welcome, traveller! Few come down this far, and fewer still come back up with coins in their pockets. "
                    + "Those who do always find their way to my humble stall, for I sell what keeps a mage alive in the dark."),
                    Dialogue("MerchantAgain", "Back again? Good.")),
                Flow(waresDialogueSO, null));
            // The shop command later finds this opener with GetComponent on the speaker.
            DialogueShopOpener shopOpener = (DialogueShopOpener)_builder.Add(merchant.gameObject, typeof(DialogueShopOpener));
            SceneBuilder.Set(shopOpener, "m_openShopDialogueSO", waresDialogueSO);
            // The opener's existing assortment is filled in place rather than replaced.
            ShopAssortment assortment = (ShopAssortment)SceneBuilder.Get(shopOpener, "m_shopAssortment");
            SceneBuilder.Set(assortment, "m_strTitle", "Merchant's stall");
            List<ShopCategory> liCategories = new List<ShopCategory>();
            // Each tuple becomes one ShopCategory. For example, "Potions" gives a category with
            // three entries in the listed order.
            foreach ((string strCategory, (string, int, int)[] arItems) in s_arShopCategories)
            {
                ShopCategory category = new ShopCategory();
                SceneBuilder.Set(category, "m_strName", strCategory);
                foreach ((string strItem, int iPrice, int iLimit) in arItems)
                {
                    ShopItemEntry entry = new ShopItemEntry();
                    // The price becomes the base currency cost, e.g. Tonic costs 8.
                    ShopItemCost cost = new ShopItemCost { m_eResourceType = PlayerResources.ResourceType.Currency, m_iBaseAmount = iPrice };
                    SceneBuilder.Set(entry.ShopItemData, "m_shopItem", Item<Consumable>(strItem));
                    SceneBuilder.Set(entry.ShopItemData, "m_liItemCosts", new List<ShopItemCost> { cost });
                    // A limit of 0 turns limiting off. Tonic's 1 turns it on with a limit of 1.
                    SceneBuilder.Set(entry.ShopItemData, "m_bLimitAmount", iLimit > 0);
                    SceneBuilder.Set(entry.ShopItemData, "m_iLimitAmount", iLimit);
                    category.liShopItems.Add(entry);
                }
                liCategories.Add(category);
            }
            // The list is assigned only after every category and entry is built.
            SceneBuilder.Set(assortment, "m_liShopCategories", liCategories);
        }

        /// <summary>
        /// The speaker's object name and its speaker name are both _strName; SpeakerArg looks it up
        /// by that object name. Flows are kept in the order given.
        /// </summary>
        private static DialogueSpeaker Speaker(SceneBuilder _builder, Transform _tParent, string _strName, params DialogueFlow[] _arFlows)
        {
            DialogueSpeaker speaker = _builder.Create<DialogueSpeaker>(_strName, _tParent);
            SceneBuilder.Set(speaker, "m_strSpeakerName", _strName);
            SceneBuilder.Set(speaker, "m_liDialogueFlows", new List<DialogueFlow>(_arFlows));
            // The speaker's finish-dialogue timeline object is destroyed, and the field is cleared
            // so it no longer points at the destroyed object.
            UnityEngine.Object.Destroy(((GameEventTimeline)SceneBuilder.Get(speaker, "m_finishDialogueTimeline")).gameObject);
            SceneBuilder.Set(speaker, "m_finishDialogueTimeline", null);
            return speaker;
        }

        /// <summary>
        /// A null _loopDialogueSO gives a flow with only a first-encounter dialogue.
        /// </summary>
        private static DialogueFlow Flow(Dialogue_SO _firstEncounterDialogueSO, Dialogue_SO _loopDialogueSO)
        {
            DialogueFlow flow = new DialogueFlow();
            SceneBuilder.Set(flow, "m_firstEncounterDialogueSO", _firstEncounterDialogueSO);
            SceneBuilder.Set(flow, "m_loopDialogueSO", _loopDialogueSO);
            return flow;
        }

        /// <summary>
        /// A dialogue asset with its text as it is written (not localized).
        /// </summary>
        private static Dialogue_SO Dialogue(string _strName, string _strText)
        {
            Dialogue_SO dialogueSO = ScriptableObject.CreateInstance<Dialogue_SO>();
            dialogueSO.name = _strName;
            DialogueString dialogueString = new DialogueString();
            // The raw text is wrapped in a DialogueString, then a DialogueText, and only then set
            // on the asset.
            SceneBuilder.Set(dialogueString, "m_strText", _strText);
            DialogueText dialogueText = new DialogueText();
            SceneBuilder.Set(dialogueText, "m_text", dialogueString);
            SceneBuilder.Set(dialogueSO, "m_dialogueText", dialogueText);
            return dialogueSO;
        }

        private void RegisterShopCommands()
        {
            // "talk NAME" starts the speaker's dialogue with the GameObject of player 1's
            // possessed entity, then runs one frame.
            m_dictCommands["talk"] = _ar => World(() => SpeakerArg(_ar).StartDialogue(PlayerEntity().gameObject));
            m_dictCommands["shop"] = _ar => World(() =>
            {
                DialogueShopOpener shopOpener = SpeakerArg(_ar).GetComponent<DialogueShopOpener>();
                // A speaker without an opener, like the owl, gives "Owl has no shop". _ar[1]
                // exists here because SpeakerArg has already checked it.
                if (shopOpener == null)
                {
                    throw new CommandException(_ar[1] + " has no shop");
                }
                // Opens the shop directly with the opener's assortment, without going through the
                // wares dialogue.
                ShopManager.Instance.OpenShop(PlayerEntity().gameObject, shopOpener.gameObject, (ShopAssortment)SceneBuilder.Get(shopOpener, "m_shopAssortment"));
            });
        }

        private static DialogueSpeaker SpeakerArg(string[] _arWords)
        {
            // Looks only among direct children of the "Speakers" root. Find throws if that root is
            // missing, and strArg throws if no name is given.
            Transform tSpeaker = Find("Speakers").transform.Find(strArg(_arWords, 1));
            if (tSpeaker == null)
            {
                throw new CommandException("no speaker named " + _arWords[1]);
            }
            return tSpeaker.GetComponent<DialogueSpeaker>();
        }

        private static Entity PlayerEntity()
        {
            // Index 0 is player 1, the same zero-based index that iPlayerArg produces.
            Entity entity = EntityPossessionManager.Instance.GetPlayerController(0).CurrentPossessedEntity;
            if (entity == null)
            {
                throw new CommandException("player 1 has no entity");
            }
            return entity;
        }
    }
}
