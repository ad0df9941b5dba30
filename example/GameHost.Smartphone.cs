/*
 * Builds the phone UI, its app screens, the smart tooltip and the info popup queue through a
 * SceneBuilder, writing private serialized fields by name. It also registers text commands that
 * act on them. Items named by the builders or the commands come from Item<T>, which creates each
 * asset once per type and name and caches it in m_dictItems, so the builders and later commands
 * share one instance. Pointer commands keep the hovered object in m_goHovered and call Unity's
 * enter and exit handlers directly. Drag chains two hovers around a held submit button, with
 * frames run in between.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ELLEDEX.Artifacts;
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.Consumables;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityAbilities;
using ELLEDEX.EntityStatSystem;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.InfoPopup;
using ELLEDEX.UI.Ingame.Map;
using ELLEDEX.UI.Ingame.Smartphone;
using ELLEDEX.UI.Ingame.SmartTooltips;
using ELLEDEX.UI.Ingame.SpellSelection;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace Example
{
    /// <summary>
    /// The smartphone with its apps, the smart tooltip and the info popups in the scene, and the commands that reach
    /// them: the pointer over an object, drag and drop, and the events of the world that raise popups.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The apps of the phone: its screen, its name and the milestone that unlocks it (none: unlocked from the start).
        /// </summary>
        private static readonly (SmartphoneApp, Type, string, string)[] s_arApps =
        {
            (SmartphoneApp.SpellOrganizer, typeof(SpellPresetEditor), "Spells", null),
            (SmartphoneApp.Map, typeof(FloorMapUI), "Map", null),
            (SmartphoneApp.Collection, typeof(CollectionAppScreen), "Collection", null),
            (SmartphoneApp.PursuitTracker, typeof(ELLEDEX.UI.Ingame.PursuitTracker.PursuitTrackerUI), "Pursuits", null),
            (SmartphoneApp.Faction, typeof(ELLEDEX.UI.Ingame.FactionApp.FactionTrackerApp), "Factions", "FactionsMilestone"),
            (SmartphoneApp.Achievements, typeof(ELLEDEX.UI.Ingame.AchievementApp.AchievementAppScreen), "Awards", "AwardsMilestone"),
        };

        /// <summary>
        /// BuildInfoPopups gives each of these types its own object with a Canvas under the queue
        /// handler, in this order.
        /// </summary>
        private static readonly Type[] s_arInfoPopups =
        {
            typeof(FloorEnteredPopup), typeof(SpellInfoPopup), typeof(ArtifactInfoPopup), typeof(ConsumableInfoPopup),
            typeof(SmartphoneAppPopup), typeof(CustomizationPieceInfoPopUp), typeof(StatUpgradeInfoPopup), typeof(AchievementInfoPopup)
        };

        /// <summary>
        /// Items created by Item&lt;T&gt;, keyed by type name and item name, e.g.
        /// "SpellAbility/Reclaim".
        /// </summary>
        private readonly Dictionary<string, ScriptableObject> m_dictItems = new Dictionary<string, ScriptableObject>();
        /// <summary>
        /// The object that last got a pointer enter from Hover, or null; the next Hover sends it
        /// the pointer exit.
        /// </summary>
        private GameObject m_goHovered;

        /// <summary>
        /// Sets collection sizes before the Create calls for those types, then builds the phone,
        /// its slots and one screen per entry of s_arApps, and then wires the spell app's slots,
        /// hints and buttons.
        /// </summary>
        private SmartphoneUI BuildSmartphoneUI(SceneBuilder _builder)
        {
            // The screens start as an empty array and are assigned at the end, once all of them
            // exist.
            _builder.SetCollectionSize(typeof(SmartphoneUI), "m_arAppScreens", 0);
            // One slot for each favourite app and each other app, so the slot count follows the
            // save data's two constants.
            _builder.SetCollectionSize(typeof(SmartphoneUI), "m_arAppSlots", SmartphoneSaveData.c_iFavouriteAppCount + SmartphoneSaveData.c_iOtherAppCount);
            SmartphoneUI smartphoneUI = _builder.Create<SmartphoneUI>("SmartphoneUI", null);
            // The GraphicRaycaster lets Unity's pointer events reach the phone's UI graphics.
            smartphoneUI.gameObject.AddComponent<GraphicRaycaster>();
            SceneBuilder.Set(smartphoneUI, "m_iToggleSmartphone", RewiredConsts.Actions.ToggleSmartphone);
            SceneBuilder.Set(smartphoneUI, "m_iAppShortcut1", RewiredConsts.Actions.AppShortcut1);
            SceneBuilder.Set(smartphoneUI, "m_iAppShortcut2", RewiredConsts.Actions.AppShortcut2);
            SceneBuilder.Set(smartphoneUI, "m_iAppShortcut3", RewiredConsts.Actions.AppShortcut3);
            SceneBuilder.Set(smartphoneUI, "m_iAppShortcut4", RewiredConsts.Actions.AppShortcut4);
            // Opening and moving an app share UISubmit; the move hint says to hold it, which is
            // what Drag does.
            InputHint(SceneBuilder.Get(smartphoneUI, "m_openAppInputDataSO"), "Open", RewiredConsts.Actions.UISubmit);
            InputHint(SceneBuilder.Get(smartphoneUI, "m_dragAppInputDataSO"), "Hold to move", RewiredConsts.Actions.UISubmit);

            SmartphoneAppSlot[] arAppSlots = (SmartphoneAppSlot[])SceneBuilder.Get(smartphoneUI, "m_arAppSlots");
            for (int i = 0; i < arAppSlots.Length; i++)
            {
                // The first c_iFavouriteAppCount slots are favourites; if that count were 4,
                // indices 0 to 3 would be favourites and 4 onward would not.
                SceneBuilder.Set(arAppSlots[i], "m_bIsFavouriteSlot", i < SmartphoneSaveData.c_iFavouriteAppCount);
                // A Selectable on each slot makes it navigable and selectable.
                arAppSlots[i].gameObject.AddComponent<Selectable>();
            }

            // Condition lists start empty; only apps with a milestone get a condition below.
            _builder.SetCollectionSize(typeof(ProgressionMilestoneDataConditionList), "m_liConditions", 0);
            Transform tApps = _builder.Create("SmartphoneApps", null).transform;
            List<SmartphoneAppScreen> liAppScreens = new List<SmartphoneAppScreen>();
            foreach ((SmartphoneApp eApp, Type type, string strName, string strMilestone) in s_arApps)
            {
                // Each screen gets its own object named after the app, e.g. "MapApp", with its own
                // GraphicRaycaster, under the shared SmartphoneApps parent.
                SmartphoneAppScreen appScreen = (SmartphoneAppScreen)_builder.Add(_builder.Create(strName + "App", tApps, typeof(GraphicRaycaster)), type);
                SmartphoneScreenDataSO screenDataSO = appScreen.SmartphoneScreenDataSO;
                // The screen's data asset holds the app type, the icon sprite (renamed e.g.
                // "MapIcon") and the localized texts.
                SceneBuilder.Set(screenDataSO, "m_eAppType", eApp);
                ((Sprite)SceneBuilder.Get(screenDataSO, "m_icon")).name = strName + "Icon";
                SetText(SceneBuilder.Get(screenDataSO, "m_localizedTitle"), strName);
                SetText(SceneBuilder.Get(screenDataSO, "m_localizedType"), "App");
                SetText(SceneBuilder.Get(screenDataSO, "m_localizedDescription"), "The " + strName + " app.");
                // In s_arApps only Factions and Awards name a milestone. Each of them gets exactly
                // one milestone-unlocked condition; the other apps keep an empty condition list.
                if (strMilestone != null)
                {
                    ProgressionMilestoneUnlockedCondition condition = new ProgressionMilestoneUnlockedCondition();
                    // Because Item<T> caches by name, this is the same milestone asset that any
                    // other lookup of that name returns.
                    SceneBuilder.Set(condition, "m_milestoneSO", Item<ProgressionMilestoneBase_SO>(strMilestone));
                    SceneBuilder.Set(SceneBuilder.Get(screenDataSO, "m_unlockConditionList"), "m_liConditions", new List<ProgressionMilestoneUnlockedCondition> { condition });
                }
                liAppScreens.Add(appScreen);
            }
            // The screens are assigned in s_arApps order.
            SceneBuilder.Set(smartphoneUI, "m_arAppScreens", liAppScreens.ToArray());

            // The pointer reaches the spell slots of the spells app; its input hints.
            foreach (SpellPresetEditorSlot slot in tApps.GetComponentsInChildren<SpellPresetEditorSlot>(true))
            {
                // The true argument includes inactive slots, so slots on hidden objects get a
                // Selectable too.
                slot.gameObject.AddComponent<Selectable>();
            }
            SpellPresetEditor spellPresetEditor = tApps.GetComponentInChildren<SpellPresetEditor>(true);
            // The consumable slot and the first extra spell slot are typed here; the grid slots
            // get their type in the loop below.
            SceneBuilder.Set(SceneBuilder.Get(spellPresetEditor, "m_consumableSlot"), "m_eSlotType", PresetEditorSlotType.Consumable);
            SceneBuilder.Set(SceneBuilder.Get(spellPresetEditor, "m_firstExtraSpellSlot"), "m_eSlotType", PresetEditorSlotType.ExtraSpell);
            // Reclaim and Partner are bound by the strGuid of the cached item, so a later spell
            // command naming the same spell refers to the same asset.
            SceneBuilder.Set(SceneBuilder.Get(spellPresetEditor, "m_reclaimSpell"), "m_strGuid", Item<SpellAbility>("Reclaim").strGuid);
            SceneBuilder.Set(SceneBuilder.Get(spellPresetEditor, "m_partnerSpell"), "m_strGuid", Item<SpellAbility>("Partner").strGuid);
            InputHint(SceneBuilder.Get(spellPresetEditor, "m_pickUpSpellInputSO"), "Pick up", RewiredConsts.Actions.UISubmit);
            InputHint(SceneBuilder.Get(spellPresetEditor, "m_dropArtifactsInputSO"), "Hold to drop artifacts", RewiredConsts.Actions.DropArtifacts);
            InputHint(SceneBuilder.Get(spellPresetEditor, "m_switchArtifactPageInputSO"), "More artifacts", RewiredConsts.Actions.SwitchArtifactPage);
            InputHint(SceneBuilder.Get(spellPresetEditor, "m_dropConsumableInputSO"), "Hold to drop", RewiredConsts.Actions.DropConsumable);
            InputHint(SceneBuilder.Get(spellPresetEditor, "m_ignoreExtraSpellInputSO"), "Ignore", RewiredConsts.Actions.IgnoreExtraSpell);
            InputHint(SceneBuilder.Get(spellPresetEditor, "m_unignoreExtraSpellInputSO"), "Use again", RewiredConsts.Actions.UnignoreExtraSpell);
            InputHint(SceneBuilder.Get(SceneBuilder.Get(spellPresetEditor, "m_artifactImprintInspector"), "m_clearImprintInputSO"), "Hold to clear", RewiredConsts.Actions.ClearImprint);
            InputHint(SceneBuilder.Get(SceneBuilder.Get(spellPresetEditor, "m_companionInspector"), "m_releaseCompanionInputSO"), "Hold to release", RewiredConsts.Actions.ReleaseCompanion);
            // The button calls the editor's own handler directly.
            AddButton(_builder, (GameObject)SceneBuilder.Get(spellPresetEditor, "m_goDropAllArtifactsButton"), "Drop all artifacts", spellPresetEditor.OnClickDropAllArtifactsButton);
            ExtraSpellsListDisplay extraSpellsListDisplay = (ExtraSpellsListDisplay)SceneBuilder.Get(spellPresetEditor, "m_extraSpellListDisplay");
            // The next-page button moves the extra spell grid one page forward.
            AddButton(_builder, extraSpellsListDisplay.transform, "NextPageButton", "Next page", () => extraSpellsListDisplay.ChangeGridPage(1));
            SpellPresetEditorSlot[] arGridSlots = (SpellPresetEditorSlot[])SceneBuilder.Get(extraSpellsListDisplay, "m_arGridSlots");
            // Grid slot indices start at 1, so the third grid slot (i = 2) gets index 3.
            for (int i = 0; i < arGridSlots.Length; i++)
            {
                SceneBuilder.Set(arGridSlots[i], "m_eSlotType", PresetEditorSlotType.ExtraSpell);
                SceneBuilder.Set(arGridSlots[i], "m_iSlotIndex", i + 1);
            }
            // An info button on the spell editor that carries its title and help text.
            UIScreenInfoButton infoButton = _builder.Create<UIScreenInfoButton>("InfoButton", spellPresetEditor.transform);
            SceneBuilder.Set(infoButton, "m_strInfoTitle", "Spells");
            SceneBuilder.Set(infoButton, "m_strInfoDescription", "Drag a spell onto an action slot to cast it with that button.");
            return smartphoneUI;
        }

        /// <summary>
        /// The favourite apps on the HUD.
        /// </summary>
        private static void BuildSmartphoneHUD(SceneBuilder _builder, IngameHUD _ingameHUD)
        {
            // The HUD has as many favourite slots as the phone.
            _builder.SetCollectionSize(typeof(SmartphoneHUD), "m_arFavouriteAppSlots", SmartphoneSaveData.c_iFavouriteAppCount);
            _builder.Create<SmartphoneHUD>("SmartphoneHUD", _ingameHUD.transform);
        }

        private static void BuildSmartTooltipUI(SceneBuilder _builder)
        {
            // Five artifact tooltips, five artifact images per spell artifact tooltip, and one
            // hint per input hint tooltip.
            _builder.SetCollectionSize(typeof(SmartTooltipUI), "m_arArtifactTooltips", 5);
            _builder.SetCollectionSize(typeof(SpellArtifactsTooltip), "m_arArtifactImages", 5);
            _builder.SetCollectionSize(typeof(InputHintTooltip), "m_arInputHints", 1);
            SmartTooltipUI smartTooltipUI = _builder.Create<SmartTooltipUI>("SmartTooltipUI", null);
            // Both tooltip levels are plain child objects created here.
            SceneBuilder.Set(smartTooltipUI, "m_rtFirstLevel", _builder.Create("FirstLevel", smartTooltipUI.transform).transform);
            SceneBuilder.Set(smartTooltipUI, "m_rtSecondLevel", _builder.Create("SecondLevel", smartTooltipUI.transform).transform);
            SceneBuilder.Set(SceneBuilder.Get(smartTooltipUI, "m_achievementTooltip"), "m_collectedRewardSuffix", new CustomLocalizedString("(collected)"));
            // The level event gets no text component from the builder. The TextMeshProUGUI added
            // below receives each localized string, where {0} stands for the level.
            LocalizeStringEvent localizeLevelEvent = (LocalizeStringEvent)SceneBuilder.Get(SceneBuilder.Get(smartTooltipUI, "m_gameplayPursuitTooltip"), "m_localizeLevelEvent");
            localizeLevelEvent.gameObject.name = "Level";
            SetText(localizeLevelEvent.StringReference, "Level {0}");
            TextMeshProUGUI txtLevel = localizeLevelEvent.gameObject.AddComponent<TextMeshProUGUI>();
            localizeLevelEvent.OnUpdateString.AddListener(_strText => txtLevel.text = _strText);
        }

        private static void BuildInfoPopups(SceneBuilder _builder)
        {
            // The same pattern as the app screens: an empty array first, then the built popups.
            _builder.SetCollectionSize(typeof(InfoPopUpQueueHandler), "m_arInfoPopups", 0);
            InfoPopUpQueueHandler queueHandler = _builder.Create<InfoPopUpQueueHandler>("InfoPopups", null);
            List<InfoPopUpBase> liPopups = new List<InfoPopUpBase>();
            foreach (Type type in s_arInfoPopups)
            {
                // Each popup gets a Canvas on an object named after its type, e.g.
                // "SpellInfoPopup".
                liPopups.Add((InfoPopUpBase)_builder.Add(_builder.Create(type.Name, queueHandler.transform, typeof(Canvas)), type));
            }
            SceneBuilder.Set(queueHandler, "m_arInfoPopups", liPopups.ToArray());
        }

        /// <summary>
        /// Names the hint asset after its label and binds the action. The argument's runtime type
        /// must be a ScriptableObject, or the cast throws.
        /// </summary>
        private static void InputHint(object _inputHintDataSO, string _strName, int _iActionId)
        {
            ((ScriptableObject)_inputHintDataSO).name = _strName;
            SceneBuilder.Set(_inputHintDataSO, "m_iActionId", _iActionId);
        }

        private static void SetText(object _localizedString, string _strText)
        {
            // Writes LocalizedString's private m_String by reflection. The target must be a
            // LocalizedString or a subclass of it, or SetValue throws.
            typeof(LocalizedString).GetField("m_String", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_localizedString, _strText);
        }

        /// <summary>
        /// Each command gets its words in _ar, with arguments from index 1. Most commands wrap
        /// their body in World; drag calls World itself, around its frame runs.
        /// </summary>
        private void RegisterSmartphoneCommands()
        {
            // hover with no argument moves the pointer off everything.
            m_dictCommands["hover"] = _ar => World(() => Hover(_ar.Length > 1 ? Find(_ar[1]) : null));
            // pointer places Input.mousePosition at the x and y arguments, with z at 0.
            m_dictCommands["pointer"] = _ar => World(() => Input.mousePosition = new Vector3(fArg(_ar, 1), fArg(_ar, 2), 0f));
            m_dictCommands["drag"] = _ar => Drag(Find(strArg(_ar, 1)), Find(strArg(_ar, 2)));
            m_dictCommands["spell"] = _ar => World(() =>
            {
                SpellAbility spell = Item<SpellAbility>(strArg(_ar, 1));
                // The player index is the word at index 2; Player throws if that player has no
                // controller.
                Player(_ar, 2).PlayerSpellData.AddSpell(spell);
                PlayerEntityController.UnlockAbility(spell, true);
            });
            // artifact takes the artifact name first, the spell it goes on second and the player
            // third.
            m_dictCommands["artifact"] = _ar => World(() => Player(_ar, 3).PlayerArtifactData.AddArtifact(Item<SpellAbility>(strArg(_ar, 2)), Item<ArtifactData>(strArg(_ar, 1)), ArtifactChangeSource.PickedUp));
            m_dictCommands["imprint"] = _ar => World(() => Player(_ar, 2).PlayerArtifactData.ImprintArtifact(Item<ArtifactData>(strArg(_ar, 1))));
            m_dictCommands["consumable"] = _ar => World(() => Player(_ar, 2).SetConsumable(Item<Consumable>(strArg(_ar, 1))));
            m_dictCommands["statmod"] = _ar => World(() => Player(_ar, 2).UnlockStatMod(Item<EntityStatMod_SO>(strArg(_ar, 1))));
            m_dictCommands["piece"] = _ar => World(() => ProgressionSaveData.bUnlockCustomizationPiece(Item<CharacterCustomizationItemVariant_SO>(strArg(_ar, 1))));
        }

        private static PlayerEntityController Player(string[] _arWords, int _iIndex)
        {
            // iPlayerArg reads the player index. A null controller throws a CommandException whose
            // message mentions coop.
            return EntityPossessionManager.Instance.GetPlayerController(iPlayerArg(_arWords, _iIndex)) ?? throw new CommandException("player 2 plays only in coop (coop on)");
        }

        /// <summary>
        /// The item of the game's data by its name, as its asset holds it (the same name is the same asset): its
        /// texts tell its name, its icons are named after it (a consumable's unusable icon: PotionUnusableIcon).
        /// </summary>
        private T Item<T>(string _strName) where T : ScriptableObject
        {
            // The type prefix keeps equal names of different types apart: Item<SpellAbility>("X")
            // and Item<Consumable>("X") are two assets.
            string strKey = typeof(T).Name + "/" + _strName;
            if (!m_dictItems.TryGetValue(strKey, out ScriptableObject item))
            {
                // The key also becomes the item's guid, e.g. "SpellAbility/Reclaim".
                item = CreateItem(typeof(T), _strName, strKey);
                m_dictItems[strKey] = item;
            }
            return (T)item;
        }

        /// <summary>
        /// Fills each serialized field by its kind. Nested ScriptableObject fields are created
        /// recursively with the same name and guid, and fields of other kinds keep their defaults.
        /// </summary>
        private static ScriptableObject CreateItem(Type _type, string _strName, string _strGuid)
        {
            ScriptableObject itemSO = ScriptableObject.CreateInstance(_type);
            itemSO.name = _strName;
            // One icon is shared by every sprite field of this item, except the unusable
            // consumable icon.
            Sprite icon = new Sprite();
            icon.name = _strName + "Icon";
            foreach (FieldInfo field in Engine.GetSerializedFields(_type))
            {
                // The guid field gets the key, and fields whose name contains "name" in any case
                // get the bare name. Other fields get the name plus the field's words, e.g.
                // m_strShopItemDescription on Potion gives "Potion shop item description".
                string strText = field.Name == "m_strGuid" ? _strGuid : field.Name.Contains("Name", StringComparison.OrdinalIgnoreCase) ? _strName : _strName + " " + PrettyWords(field.Name);
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(itemSO, strText);
                }
                else if (field.FieldType == typeof(CustomLocalizedString))
                {
                    field.SetValue(itemSO, new CustomLocalizedString(strText));
                }
                else if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(itemSO, field.Name == "m_unusableConsumableIcon" ? new Sprite { name = _strName + "UnusableIcon" } : icon);
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
                {
                    // Nested assets are created directly, not through Item's cache, so no other
                    // item shares them.
                    field.SetValue(itemSO, CreateItem(field.FieldType, _strName, _strGuid));
                }
                else if (field.FieldType == typeof(AssetReferenceSprite[]))
                {
                    // Addressable sprite arrays get two copies of one reference. Its guid is the
                    // key, and its private m_Asset holds the item's icon.
                    AssetReferenceSprite iconRef = new AssetReferenceSprite(_strGuid);
                    typeof(AssetReference).GetField("m_Asset", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(iconRef, icon);
                    field.SetValue(itemSO, new[] { iconRef, iconRef });
                }
            }
            return itemSO;
        }

        /// <summary>
        /// m_strShopItemDescription → shop item description.
        /// </summary>
        private static string PrettyWords(string _strField)
        {
            string strName = SceneBuilder.PrettyName(_strField);
            // Puts a space between a lowercase letter and an uppercase one, then lowercases all:
            // ShopItemDescription becomes shop item description.
            return System.Text.RegularExpressions.Regex.Replace(strName, "(?<=[a-z])(?=[A-Z])", " ").ToLowerInvariant();
        }

        /// <summary>
        /// The pointer moves onto an object (or off everything): the one it leaves gets the pointer exit, the new one
        /// the pointer enter, as Unity's event system sends them. The object must be seen and reached by a raycaster.
        /// </summary>
        private void Hover(GameObject _go)
        {
            // The check comes before any event, so a failed hover leaves the previous object
            // hovered and unchanged.
            if (_go != null && !bReachedByPointer(_go))
            {
                throw new CommandException("the pointer cannot reach " + _go.name);
            }
            // One event data object serves both the exit and the enter.
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            if (m_goHovered != null)
            {
                // Every exit handler on the object itself gets the event, not only the first one;
                // its children get nothing.
                foreach (IPointerExitHandler handler in m_goHovered.GetComponents<IPointerExitHandler>())
                {
                    handler.OnPointerExit(eventData);
                }
            }
            // Hovering the same object again sends it an exit and then an enter.
            m_goHovered = _go;
            if (_go != null)
            {
                foreach (IPointerEnterHandler handler in _go.GetComponents<IPointerEnterHandler>())
                {
                    handler.OnPointerEnter(eventData);
                }
            }
        }

        /// <summary>
        /// Drag and drop with the pointer: over the first object the submit button is held until the drag starts,
        /// then the pointer moves to the second object and lets go.
        /// </summary>
        private void Drag(GameObject _goFrom, GameObject _goTo)
        {
            // The source is hovered first; if it is unreachable, Hover throws before the button is
            // pressed.
            World(() => Hover(_goFrom));
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
            // Player 0's submit is held for about one second of frames; if c_fFrameTime were 0.02,
            // Ceiling(1 / 0.02) would give 50 frames.
            player.SetButton(RewiredConsts.Actions.UISubmit, true);
            RunFrames((int)Math.Ceiling(1f / c_fFrameTime));
            // The target is hovered while the button is still held. Then the button is released,
            // and one more frame lets the drop be handled.
            World(() => Hover(_goTo));
            player.SetButton(RewiredConsts.Actions.UISubmit, false);
            RunFrames(1);
        }
    }
}
