using System;
using System.Collections.Generic;
using ELLEDEX.Artifacts;
using ELLEDEX.Database;
using ELLEDEX.Entities;
using ELLEDEX.EntityAbilities;
using ELLEDEX.GameState;
using ELLEDEX.InputUtils;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Ingame.FactionCollections;
using ELLEDEX.UI.Ingame.ProgressionMilestones;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The hub's developer screens: the milestone test screen (the milestones of each category, which carry its
    /// label in the content catalog) and the faction collections test screen (the collected entities and artifacts of
    /// the game's databases); the command that opens them as the hub's objects do, and the one that tells the colours
    /// of texts.
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The milestones by category; a category's label is Milestones_CATEGORY (the last one's label is not set).
        /// </summary>
        private static readonly (string, string[])[] s_arMilestoneCategories =
        {
            ("Apps", new[] { "FactionsMilestone", "AwardsMilestone" }),
            ("Reputation", new[] { "Owls1", "Owls2", "Owls3", "Ravens1", "Ravens2" }),
            (null, new string[0]),
        };

        /// <summary>
        /// The entities of the collection (each collected with the milestone of its name), and the artifacts with the
        /// spell they modify.
        /// </summary>
        private static readonly (string, EntityDataSheet.CollectionType)[] s_arCollectedEntities =
        {
            ("Barrel", EntityDataSheet.CollectionType.Props), ("Imp", EntityDataSheet.CollectionType.Companions),
            ("Wisp", EntityDataSheet.CollectionType.Companions), ("Lich", EntityDataSheet.CollectionType.Bosses),
        };

        /// <summary>
        /// Both artifacts modify the same spell.
        /// </summary>
        private static readonly (string, string)[] s_arCollectedArtifacts = { ("Ember", "Fireball"), ("Spark", "Fireball") };

        /// <summary>
        /// The grid holds only this many elements, one page of milestones.
        /// </summary>
        private const int c_iMilestonesPerPage = 3;

        private void BuildTestScreens(SceneBuilder _builder)
        {
            // The milestone screen: its category toggles, a page of milestones in the grid, its page and close buttons.
            ProgressionMilestoneTestUI milestoneTestUI = _builder.Create<ProgressionMilestoneTestUI>("MilestoneTestUI", null);
            // The raycaster lets the pointer reach the screen's toggles and buttons.
            milestoneTestUI.gameObject.AddComponent<GraphicRaycaster>();
            SceneBuilder.Set(milestoneTestUI, "m_iGridElementsPerPage", c_iMilestonesPerPage);
            // One toggle for each category, the unnamed one included: three.
            Regroup<ColoredTextToggle>(_builder, SceneBuilder.Get(milestoneTestUI, "m_categoryToggleSpawner"), "m_arElements",
                _builder.Create("CategoryToggles", milestoneTestUI.transform, typeof(ToggleGroup)).transform, "Categories", s_arMilestoneCategories.Length);
            // One grid element for each milestone on a page.
            Regroup<ProgressionMilestoneSelectable>(_builder, SceneBuilder.Get(milestoneTestUI, "m_gridElementSpawner"), "m_arElements",
                ((Component)SceneBuilder.Get(milestoneTestUI, "m_grid")).transform, "Milestones", c_iMilestonesPerPage);
            SceneBuilder.Set(milestoneTestUI, "m_arCategories", Array.ConvertAll(s_arMilestoneCategories, _category =>
            {
                AssetLabelReference label = new AssetLabelReference();
                // E.g. Apps becomes Milestones_Apps; the category without a name gets no
                // Milestones_ label.
                SceneBuilder.Set(label, "m_LabelString", _category.Item1 == null ? "" : "Milestones_" + _category.Item1);
                foreach (string strMilestone in _category.Item2)
                {
                    // Each milestone goes into the catalog under its name with its category's
                    // label; it is the same asset Item gives for that name elsewhere.
                    Addressables.AddToCatalog(strMilestone, Item<ProgressionMilestoneBase_SO>(strMilestone), label.labelString);
                }
                MilestoneCheatCategoryData categoryData = new MilestoneCheatCategoryData();
                SceneBuilder.Set(categoryData, "m_assetLabel", label);
                return categoryData;
            }));
            // The grid pages back by one; the next button goes forward by one.
            AddButton(_builder, (GameObject)SceneBuilder.Get(milestoneTestUI, "m_goBtnPreviousGridPage"), "Previous page", () => milestoneTestUI.NavigateGridPage(-1));
            AddButton(_builder, (GameObject)SceneBuilder.Get(milestoneTestUI, "m_goBtnNextGridPage"), "Next page", () => milestoneTestUI.NavigateGridPage(1));
            AddButton(_builder, milestoneTestUI.transform, "CloseButton", "Close", milestoneTestUI.HideCanvas);

            // The faction collections screen: its list of collectables, a button for each collection type, the close
            // button; return, unlock all and remove all show once a type is chosen.
            FactionCollectionsTestUI collectionsTestUI = _builder.Create<FactionCollectionsTestUI>("FactionCollectionsTestUI", null);
            collectionsTestUI.gameObject.AddComponent<GraphicRaycaster>();
            SceneBuilder.Set(collectionsTestUI, "m_selectableParent", _builder.Create("Collectables", collectionsTestUI.transform).transform);
            // Field, label, click action and whether the button shows at first.
            foreach ((string strField, string strLabel, UnityAction onClick, bool bShown) in new (string, string, UnityAction, bool)[]
            {
                ("m_btnSelectProps", "Props", () => collectionsTestUI.OnCollectionTypeSelected((int)EntityDataSheet.CollectionType.Props), true),
                ("m_btnSelectArtifacts", "Artifacts", () => collectionsTestUI.OnCollectionTypeSelected((int)EntityDataSheet.CollectionType.Artifacts), true),
                ("m_btnSelectCompanions", "Companions", () => collectionsTestUI.OnCollectionTypeSelected((int)EntityDataSheet.CollectionType.Companions), true),
                ("m_btnSelectBoss", "Bosses", () => collectionsTestUI.OnCollectionTypeSelected((int)EntityDataSheet.CollectionType.Bosses), true),
                ("m_btnCloseButton", "Close", collectionsTestUI.HideCanvas, true),
                ("m_btnReturnButton", "Return", collectionsTestUI.ShowSelectionButtons, false),
                ("m_btnUnlockAll", "Unlock all", collectionsTestUI.UnlockAll, false),
                ("m_btnRemoveAll", "Remove all", collectionsTestUI.RemoveAll, false),
            })
            {
                GameObject goButton = ((Button)SceneBuilder.Get(collectionsTestUI, strField)).gameObject;
                AddButton(_builder, goButton, strLabel, onClick);
                // Return, unlock all and remove all stay hidden until a collection type is chosen.
                goButton.SetActive(bShown);
            }

            // The game's databases of entity data sheets and artifacts, under the addresses of their types.
            Database(ScriptableObjectDatabaseType.EntityDataSheet, Array.ConvertAll(s_arCollectedEntities, _entity =>
            {
                EntityDataSheet dataSheet = Item<EntityDataSheet>(_entity.Item1);
                SceneBuilder.Set(dataSheet, "m_eCollectionType", _entity.Item2);
                // An entity is collected with the milestone of its own name, e.g. the Imp
                // milestone for Imp.
                SceneBuilder.Set(dataSheet, "m_collectionMilestone", Item<ProgressionMilestoneBase_SO>(_entity.Item1));
                // Entries are keyed by the item's guid, e.g. "EntityDataSheet/Imp".
                return (dataSheet.strGuid, (ScriptableObject)dataSheet);
            }));
            Database(ScriptableObjectDatabaseType.Artifact, Array.ConvertAll(s_arCollectedArtifacts, _artifact =>
            {
                ArtifactData artifactData = Item<ArtifactData>(_artifact.Item1);
                SceneBuilder.Set(artifactData, "m_modifiedAbility", Item<SpellAbility>(_artifact.Item2));
                // Every artifact counts towards the one "ArtifactsCollected" stat.
                SceneBuilder.Set(artifactData, "m_collectedAmountStatSO", Item<GameplayStat_SO>("ArtifactsCollected"));
                return (artifactData.strGuid, (ScriptableObject)artifactData);
            }));
        }

        /// <summary>
        /// A database of the game under the address of its type.
        /// </summary>
        private static void Database(ScriptableObjectDatabaseType _eType, (string, ScriptableObject)[] _arEntries)
        {
            ScriptableObjectDatabase database = ScriptableObject.CreateInstance<ScriptableObjectDatabase>();
            SceneBuilder.Set(database, "m_liEntries", new List<ScriptableObjectDatabase.Entry>(Array.ConvertAll(_arEntries,
                _entry => new ScriptableObjectDatabase.Entry { m_strGuid = _entry.Item1, m_asset = _entry.Item2 })));
            // The address is the name of the type, e.g. "Artifact".
            Addressables.AddToCatalog(_eType.ToString(), database);
        }

        private void RegisterTestScreensCommands()
        {
            m_dictCommands["testscreen"] = _ar => World(() =>
            {
                // Only "milestones" and "collections" are taken; anything else throws.
                switch (strArg(_ar, 1))
                {
                    case "milestones":
                        // Nothing opens if no one listens to the event.
                        ProgressionMilestoneTestUI.OnShow?.Invoke();
                        break;
                    case "collections":
                        FactionCollectionsTestUI.s_oOpenFactionCollectionTestUI?.Invoke();
                        break;
                    default:
                        throw new CommandException("testscreen takes milestones or collections");
                }
            });
        }
    }
}
