/*
 * Builds each player's HUD pieces, the resources canvas, the mana overlay and the scene camera,
 * and registers the console commands that act on players, mana and resources. The sizes from
 * SetPlayerHudSizes must be in place before a HUD is built, because BuildPlayerHUD reads the
 * extra-spell icon array and expects five entries. The camera made here is later found by its name
 * in BuildRuneTray, so this must run first. Each command takes its arguments from fixed word
 * positions: the player is usually at index 2, and the entity or value at index 1.
 */
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.Entities.SubComponents;
using ELLEDEX.EntityAbilities.Spells;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.ArtifactInventory;
using ELLEDEX.UI.Ingame.PlayerMana;
using ELLEDEX.UI.Ingame.SpellSelection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The players' HUDs (spells, artifacts, mana), the resources on the HUD and the camera in the scene, and the
    /// commands of the world that reach them: the wand, casting, mana, an override possession, extra spells, the
    /// consumable's usable state and resources.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// Each name here sets the field names that BuildPlayerResourceUI reads. For example,
        /// "Credit" reads m_goCredit, m_txtCredit and m_creditChangedIndicator. A new entry
        /// therefore needs all three fields on PlayerResourceUI.
        /// </summary>
        private static readonly string[] s_arResources = { "Experience", "Currency", "Credit" };

        /// <summary>
        /// Sizes of the players' HUDs that the scene gives, before the HUD is built.
        /// </summary>
        private static void SetPlayerHudSizes(SceneBuilder _builder)
        {
            // The five extra-spell icons must match the five-entry alpha arrays and the five
            // positions that BuildPlayerHUD lays out.
            _builder.SetCollectionSize(typeof(SpellPresetDisplay), "m_arSpellSlots", 4);
            _builder.SetCollectionSize(typeof(SpellPresetDisplay), "m_arExtraSpellIcons", 5);
            _builder.SetCollectionSize(typeof(ArtifactInventoryDisplay), "m_arArtifactSlots", 3);
        }

        /// <summary>
        /// A player's HUD: the spell preset, the artifacts and the imprinted artifact, shown while the wand is out; the
        /// hint to view the artifacts in the phone while it is put away.
        /// </summary>
        private static void BuildPlayerHUD(SceneBuilder _builder, PlayerHUD _playerHUD, int _iPlayerId)
        {
            // Both the HUD and each display created below get the same id, so every piece reports
            // the same player.
            SceneBuilder.Set(_playerHUD, "m_iPlayerId", _iPlayerId);
            // The combat and smartphone groups already exist on the HUD. They are only renamed
            // here and used as parents for the displays created below.
            Transform tCombatHUD = ((CanvasGroup)SceneBuilder.Get(_playerHUD, "m_canvasGroupCombatHUD")).transform;
            tCombatHUD.gameObject.name = "CombatHUD";
            Transform tSmartphoneHUD = ((CanvasGroup)SceneBuilder.Get(_playerHUD, "m_canvasGroupSmartphoneHUD")).transform;
            tSmartphoneHUD.gameObject.name = "SmartphoneHUD";

            SpellPresetDisplay spellPresetDisplay = _builder.Create<SpellPresetDisplay>("SpellPresetDisplay", tCombatHUD);
            SceneBuilder.Set(spellPresetDisplay, "m_iPlayerId", _iPlayerId);
            // These hold one value per extra-spell icon. The middle icon (index 2) is fully opaque
            // and the icons fade to 0.25 at both ends. The lerp start values follow the same
            // layout.
            SceneBuilder.Set(spellPresetDisplay, "m_arExtraSpellAlphaValues", new[] { 0.25f, 0.5f, 1f, 0.5f, 0.25f });
            SceneBuilder.Set(spellPresetDisplay, "m_arExtraSpellLerpStartAlphaValues", new[] { 0.5f, 1f, 1f, 1f, 0.5f });
            Image[] arExtraSpellIcons = (Image[])SceneBuilder.Get(spellPresetDisplay, "m_arExtraSpellIcons");
            for (int i = 0; i < arExtraSpellIcons.Length; i++)
            {
                // This centres the row on the middle icon: i - 2 runs from -2 to 2, so x is -200,
                // -100, 0, 100, 200, all at y 100.
                arExtraSpellIcons[i].rectTransform.anchoredPosition = new Vector2((i - 2) * 100f, 100f);
            }
            SceneBuilder.Set(_builder.Create<ArtifactInventoryDisplay>("ArtifactInventory", tCombatHUD), "m_iPlayerId", _iPlayerId);
            SceneBuilder.Set(_builder.Create<ImprintedArtifactInventorySlot>("ImprintedArtifact", tCombatHUD), "m_iPlayerId", _iPlayerId);
            // Only player 1 (id 0) gets the hint to view artifacts in the phone. Other players'
            // smartphone HUDs are left without it.
            if (_iPlayerId == 0)
            {
                ViewArtefactsInputHint viewArtefactsInputHint = _builder.Create<ViewArtefactsInputHint>("ViewArtefactsInputHint", tSmartphoneHUD);
                // The hint is given the four app-shortcut actions in order, then the action that
                // toggles the phone.
                SceneBuilder.Set(viewArtefactsInputHint, "m_arAppShortcuts", new[]
                {
                    RewiredConsts.Actions.AppShortcut1, RewiredConsts.Actions.AppShortcut2, RewiredConsts.Actions.AppShortcut3, RewiredConsts.Actions.AppShortcut4
                });
                SceneBuilder.Set(viewArtefactsInputHint, "m_iSmartphoneInput", RewiredConsts.Actions.ToggleSmartphone);
            }
        }

        /// <summary>
        /// The resources canvas: each resource's amount and change indicator under its object; credit shows once its
        /// milestone is unlocked.
        /// </summary>
        private void BuildPlayerResourceUI(PlayerResourceUI _playerResourceUI)
        {
            // Credit is hidden until the milestone named "CreditMilestone" is unlocked, so that
            // item must exist.
            SceneBuilder.Set(_playerResourceUI, "m_unlockCreditMilestone", Item<ProgressionMilestoneBase_SO>("CreditMilestone"));
            foreach (string strResource in s_arResources)
            {
                // With worldPositionStays false, the amount text and the change indicator keep
                // their local layout under the resource's object. They are then shown and hidden
                // together with it.
                Transform tResource = ((GameObject)SceneBuilder.Get(_playerResourceUI, "m_go" + strResource)).transform;
                TextMeshProUGUI txtAmount = (TextMeshProUGUI)SceneBuilder.Get(_playerResourceUI, "m_txt" + strResource);
                txtAmount.gameObject.name = "Amount";
                txtAmount.transform.SetParent(tResource, false);
                // The first letter is lower-cased to build the indicator's field name, so
                // "Experience" becomes m_experienceChangedIndicator.
                Component indicator = (Component)SceneBuilder.Get(_playerResourceUI, "m_" + char.ToLowerInvariant(strResource[0]) + strResource.Substring(1) + "ChangedIndicator");
                indicator.transform.SetParent(tResource, false);
            }
        }

        /// <summary>
        /// The players' mana over their entities, across the whole HUD, and the camera that sees the world.
        /// </summary>
        private static void BuildPlayerManaUI(SceneBuilder _builder, Transform _tHud)
        {
            // FillScreen stretches the mana overlay across the whole HUD.
            FillScreen((RectTransform)_builder.Create<PlayerManaUI>("PlayerMana", _tHud).transform);
            // The camera is created at the scene root. The MainCamera tag marks it as the main
            // camera. BuildRuneTray finds it by the name "Main Camera", so that name must not
            // change.
            Camera camera = _builder.Create<Camera>("Main Camera", null);
            camera.gameObject.tag = "MainCamera";
            // Ten units up and ten back, pitched down 45 degrees, the camera's view centre meets
            // the ground plane at the origin (a 10 unit drop over 10 units forward).
            camera.transform.position = new Vector3(0f, 10f, -10f);
            camera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
        }

        /// <summary>
        /// Every handler here runs its work through World. In each handler, _ar[1] is the first
        /// argument and _ar[2] the second.
        /// </summary>
        private void RegisterPlayerHudCommands()
        {
            // The wand state comes from the on/off word at index 1, and the player from index 2.
            m_dictCommands["wand"] = _ar => World(() => Player(_ar, 2).SetWandActive(bOnOff(_ar, 1)));
            m_dictCommands["cast"] = _ar => World(() =>
            {
                SpellSelectionPreset.SpellSlot eSlot = eArg<SpellSelectionPreset.SpellSlot>(_ar, 1);
                // A failed cast is written out rather than thrown, so the command itself does not
                // fail.
                if (!Player(_ar, 2).bTryCastSpell(eSlot))
                {
                    m_writer.WriteLine("not cast: no spell in " + eSlot + ", or it cannot be cast now");
                }
            });
            m_dictCommands["override"] = _ar => World(() =>
            {
                // The word "off" passes null, which clears the override. Any other word is looked
                // up as an entity.
                Entity entity = strArg(_ar, 1) == "off" ? null : FindEntity(_ar[1]);
                // An entity with a non-negative iPlayerId is refused. The message is 1-based, so
                // id 0 reads "player 1".
                if (entity != null && entity.iPlayerId >= 0)
                {
                    throw new CommandException(_ar[1] + " is already controlled by player " + (entity.iPlayerId + 1));
                }
                Player(_ar, 2).OverridePossessEntity(entity);
            });
            m_dictCommands["consumableusable"] = _ar => World(() =>
            {
                PlayerEntityController player = Player(_ar, 2);
                // The usable state is only changed while a consumable instance is held. Otherwise
                // the command throws before touching the player.
                if (player.PlayerSpellData.m_consumableData.m_consumableInstance == null)
                {
                    throw new CommandException("player " + (iPlayerArg(_ar, 2) + 1) + " holds no consumable");
                }
                player.SetHeldConsumableUsable(bOnOff(_ar, 1));
            });
            // Both mana commands act on the entity named at index 1 through Mana: "mana" restores
            // the amount at index 2, and "maxmana" sets the maximum to it.
            m_dictCommands["mana"] = _ar => World(() => Mana(_ar).RestoreMana(iArg(_ar, 2)));
            m_dictCommands["maxmana"] = _ar => World(() => Mana(_ar).SetMaxMana(iArg(_ar, 2)));
            // "next" passes 1 and "previous" passes -1. Any other word throws while the argument
            // is evaluated, so SwitchActiveExtraSpell is never called.
            m_dictCommands["extraspell"] = _ar => World(() => Player(_ar, 2).PlayerSpellData.SwitchActiveExtraSpell(strArg(_ar, 1) switch
            {
                "next" => 1,
                "previous" => -1,
                _ => throw new CommandException("extraspell takes next or previous")
            }));
            // ModifyResource is static and takes no player, so "gain" has no player argument.
            m_dictCommands["gain"] = _ar => World(() => PlayerEntityController.ModifyResource(eArg<PlayerResources.ResourceType>(_ar, 1), iArg(_ar, 2)));
            m_dictCommands["spend"] = _ar => World(() =>
            {
                PlayerResources.ResourceType eResource = eArg<PlayerResources.ResourceType>(_ar, 1);
                // The held amount is read from player 1's controller. For example, holding 30
                // Currency and spending 50 throws "only 30". Spending 20 calls ModifyResource with
                // -20.
                int iHeld = EntityPossessionManager.Instance.GetPlayerController(0).PlayerResources.iGetResource(eResource);
                if (iArg(_ar, 2) > iHeld)
                {
                    throw new CommandException("the players hold only " + iHeld + " " + eResource);
                }
                PlayerEntityController.ModifyResource(eResource, -iArg(_ar, 2));
            });
        }

        /// <summary>
        /// The first argument is resolved to an entity, and its EntityAbilityResource sub-component
        /// is returned for the mana commands to change.
        /// </summary>
        private EntityAbilityResource Mana(string[] _arWords)
        {
            return FindEntity(strArg(_arWords, 1)).SubComponent<EntityAbilityResource>();
        }
    }
}
