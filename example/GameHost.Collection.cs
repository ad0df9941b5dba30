/*
 * Builds the smartphone's collection app and factions app from two static tables, then adds a
 * debug button that opens the collection. BuildCollection first points both grids at the app's
 * constants asset and regroups the spawners' elements, then builds one category per table entry
 * through CollectionCategory. Then it fills each faction's milestones, rewards and display.
 * Categories and factions are matched by array index, so the first entries of
 * s_arCollectionCategories must name the factions in s_arFactions, in the same order. Every asset
 * is fetched by name through Item, and every field is set by name through SceneBuilder.Set.
 */
using System;
using System.Collections.Generic;
using ELLEDEX.Factions;
using ELLEDEX.InputUtils;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.UI.Ingame;
using ELLEDEX.UI.Ingame.CollectionApp;
using ELLEDEX.UI.Ingame.FactionApp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The collection app's data and parts and the factions app as the scene holds them: a category for each faction
    /// and one in the works, their sub-categories behind asset references, items collected by the milestone of their
    /// name; the factions' reputation milestones (NAME1, NAME2, ...) and rewards (collected by the milestone of their
    /// name).
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// Each entry is (category name, [(sub-category name, item names)]); a category's index
        /// must equal its faction's index in s_arFactions, and the last entry becomes the category
        /// marked as work in progress.
        /// </summary>
        private static readonly (string, (string, string[])[])[] s_arCollectionCategories =
        {
            ("Owls", new[] { ("Creatures", new[] { "Imp", "Wisp", "Toad", "Bat", "Slime" }), ("Schoolmates", new[] { "Thorn" }) }),
            ("Ravens", new[] { ("Relics", new[] { "Crown", "Lantern" }) }),
            ("Secrets", new[] { ("Rumours", new[] { "Whisper" }) }),
        };

        /// <summary>
        /// Each entry is (faction name, reputation milestone count, reward names); a count of 3 for
        /// Owls yields the milestones Owls1, Owls2 and Owls3.
        /// </summary>
        private static readonly (string, int, string[])[] s_arFactions =
        {
            ("Owls", 3, new[] { "Cloak", "Wand" }),
            ("Ravens", 2, new[] { "Mask", "Staff" }),
        };

        /// <summary>
        /// The item grid is c_iItemsPerRow wide and 2 high, so each page holds 2 * 2 = 4 item
        /// displays; both the display count and every category's grid layout derive from this
        /// value.
        /// </summary>
        private const int c_iItemsPerRow = 2;

        private void BuildCollection(SceneBuilder _builder)
        {
            Transform tApps = Find("SmartphoneApps").transform;
            CollectionAppScreen collectionApp = tApps.GetComponentInChildren<CollectionAppScreen>(true);
            // The cast throws InvalidCastException if the field holds some other type; the same
            // constants object is then handed to both grids below, so all three read the same
            // texts and colours.
            CollectionConstants_SO constantsSO = (CollectionConstants_SO)SceneBuilder.Get(collectionApp, "m_constantsSO");
            // Each pair names a localized-text field of the constants asset and the English text
            // wrapped into it.
            SetTexts(constantsSO, ("m_undiscoveredText", "Undiscovered"), ("m_itemCollectedText", "Collected"), ("m_discoveredSubCategoryTooltipText", "discovered"),
                ("m_collectedSubCategoryTooltipText", "collected"), ("m_completedSubCategoryTooltipText", "All collected"));
            SceneBuilder.Set(constantsSO, "m_discoveredItemColor", Color.gray);
            object subCategoryGrid = SceneBuilder.Get(collectionApp, "m_subCategoryGrid");
            object itemGrid = SceneBuilder.Get(collectionApp, "m_itemGrid");
            SceneBuilder.Set(subCategoryGrid, "m_constantsSO", constantsSO);
            SceneBuilder.Set(itemGrid, "m_collectionConstantsSO", constantsSO);

            // The toggles of the categories and pages are grouped under parents of their own (the pages' are spawned), the
            // grid holds a page of items.
            Transform tItemGrid = ((Component)itemGrid).transform;
            // One toggle per category, three with the current table, under a new ToggleGroup
            // object so only one category is selected at a time.
            Regroup<ColoredTextToggle>(_builder, SceneBuilder.Get(collectionApp, "m_categoryToggleSpawner"), "m_arElements",
                _builder.Create("CategoryToggles", collectionApp.transform, typeof(ToggleGroup)).transform, "Categories", s_arCollectionCategories.Length);
            // Four item displays, parented to the item grid itself rather than to a new object.
            Regroup<CollectionItemDisplay>(_builder, SceneBuilder.Get(itemGrid, "m_elementSpawner"), "m_arElements", tItemGrid, "Items", c_iItemsPerRow * 2);
            object pageSpawner = SceneBuilder.Get(itemGrid, "m_pageToggleSpawner");
            // A count of 0 destroys every page toggle the builder made and leaves the spawner an
            // empty collection.
            Regroup<Toggle>(_builder, pageSpawner, "m_liElements", _builder.Create("PageToggles", tItemGrid, typeof(ToggleGroup)).transform, "Pages", 0);
            ((Toggle)SceneBuilder.Get(pageSpawner, "p_element")).name = "Page";
            ((RectTransform)SceneBuilder.Get(SceneBuilder.Get(subCategoryGrid, "m_subCategoryDisplaySpawner"), "m_rtParent")).gameObject.AddComponent<ToggleGroup>();

            // The categories come out in table order (Owls, Ravens, Secrets), so index i here
            // lines up with faction i below.
            CollectionCategory_SO[] arCategories = Array.ConvertAll(s_arCollectionCategories, _category => CollectionCategory(_category.Item1, _category.Item2));
            // Only the last category, Secrets, is flagged; it has no faction of its own.
            SceneBuilder.Set(arCategories[arCategories.Length - 1], "m_bWorkInProgress", true);
            SceneBuilder.Set(collectionApp, "m_arCollectionCategories", arCategories);

            // The factions app: each faction's display, its category of the collection and the button to the collection.
            FactionTrackerApp factionApp = tApps.GetComponentInChildren<FactionTrackerApp>(true);
            FactionDisplay[] arFactionDisplays = (FactionDisplay[])SceneBuilder.Get(factionApp, "m_arFactionDisplays");
            FactionData_SO[] arFactions = new FactionData_SO[s_arFactions.Length];
            for (int i = 0; i < arFactions.Length; i++)
            {
                (string strFaction, int iMilestones, string[] arRewards) = s_arFactions[i];
                arFactions[i] = Item<FactionData_SO>(strFaction);
                SetTexts(arFactions[i], ("m_tooltipProgressText", "reputation"));
                ProgressionMilestoneBase_SO[] arMilestones = new ProgressionMilestoneBase_SO[iMilestones];
                for (int j = 0; j < iMilestones; j++)
                {
                    // The j + 1 suffix numbers milestones from 1, so index 0 is Owls1; the
                    // schoolmate code looks up Owls1 as the faction's first milestone.
                    arMilestones[j] = Item<ProgressionMilestoneBase_SO>(strFaction + (j + 1));
                }
                SceneBuilder.Set(arFactions[i], "m_arReputationMilestones", arMilestones);
                // The rewards are stored in table order, which is also the order of their rising
                // reputation thresholds below.
                SceneBuilder.Set(arFactions[i], "m_arReputationRewards", Array.ConvertAll(arRewards, _strReward => Item<FactionRewardData_SO>(_strReward)));
                for (int j = 0; j < arRewards.Length; j++)
                {
                    FactionRewardData_SO rewardSO = Item<FactionRewardData_SO>(arRewards[j]);
                    // Each reward takes its own name as title, and its faction's name in the
                    // subtitle.
                    SetTexts(rewardSO, ("m_title", arRewards[j]), ("m_subtitle", strFaction + " reward"), ("m_lockedText", "Locked"), ("m_unlockedText", "Unlocked"), ("m_collectedText", "Collected"));
                    // The float literal avoids integer division; with two rewards the thresholds
                    // are 1/2 = 0.5 and 2/2 = 1.0, so the last reward always needs full
                    // reputation.
                    SceneBuilder.Set(rewardSO, "m_fRequiredReputation", (j + 1f) / arRewards.Length);
                    // A reward counts as collected through the milestone that has its own name,
                    // such as Cloak.
                    SceneBuilder.Set(rewardSO, "m_collectedMilestoneSO", Item<ProgressionMilestoneBase_SO>(arRewards[j]));
                }
                // Links display i to category i, which is why the category table must start with
                // the factions in this table's order.
                SceneBuilder.Set(arFactionDisplays[i], "m_associatedCollectionCategorySO", arCategories[i]);
                ((TMP_Text)SceneBuilder.Get(SceneBuilder.Get(arFactionDisplays[i], "m_reputationDisplay"), "m_txtCompleted")).text = "Full reputation";
                // The hint that opens the collection is bound to the UISubmit action.
                InputHint(SceneBuilder.Get(arFactionDisplays[i], "m_openCollectionInputHintSO"), "Open collection", RewiredConsts.Actions.UISubmit);
            }
            SceneBuilder.Set(factionApp, "m_arFactionDatas", arFactions);
            // The button calls the app's own handler when clicked, so the collection can be opened
            // without input.
            AddButton(_builder, factionApp.transform, "OpenCollectionButton", "Open collection", factionApp.OnOpenCollectionButtonClicked);
        }

        /// <summary>
        /// A spawner's _iCount elements under _tParent, named _strName[i]: the ones the scene builder made (the others go),
        /// then new ones.
        /// </summary>
        private static void Regroup<T>(SceneBuilder _builder, object _spawner, string _strElements, Transform _tParent, string _strName, int _iCount) where T : Component
        {
            // The cast accepts both an array field and a List<T> field, since both implement
            // IList<T>.
            IList<T> liElements = (IList<T>)SceneBuilder.Get(_spawner, _strElements);
            T[] arElements = new T[_iCount];
            for (int i = 0; i < _iCount; i++)
            {
                // Existing elements are reused by index; once the builder's elements run out, an
                // empty object is created under _tParent and gets a T component.
                arElements[i] = i < liElements.Count ? liElements[i] : (T)_builder.Add(_builder.Create("", _tParent), typeof(T));
                // Passing false keeps the local position, rotation and scale, not the world ones.
                arElements[i].transform.SetParent(_tParent, false);
                // The names are indexed, for example Items[0] to Items[3] for the item grid.
                arElements[i].gameObject.name = _strName + "[" + i + "]";
            }
            for (int i = _iCount; i < liElements.Count; i++)
            {
                // Any surplus the count does not need is destroyed; Destroy takes effect at the
                // end of the frame, and the list no longer refers to these objects.
                UnityEngine.Object.Destroy(liElements[i].gameObject);
            }
            SceneBuilder.Set(_spawner, "m_rtParent", _tParent);
            // Writes back the same collection type the field held, a new List<T> or the array, so
            // the field's type still matches.
            SceneBuilder.Set(_spawner, _strElements, liElements is List<T> ? new List<T>(arElements) : arElements);
        }

        /// <summary>
        /// A category named after its faction, whose sub-categories are loaded through their asset references; an item
        /// is collected once the milestone of its name is unlocked.
        /// </summary>
        private CollectionCategory_SO CollectionCategory(string _strName, (string, string[])[] _arSubCategories)
        {
            // Gives the category fixed English texts that name its faction.
            CollectionCategory_SO categorySO = Item<CollectionCategory_SO>(_strName);
            SetTexts(categorySO, ("m_itemCollectionConditionDescription", "Not collected yet"), ("m_reputationInfo", "Collecting these earns " + _strName + " reputation"));
            SceneBuilder.Set(categorySO, "m_bHasReputationInfo", true);
            // The layout is c_iItemsPerRow columns by 2 rows, the same four cells the item grid
            // was given.
            SceneBuilder.Set(categorySO, "m_v2IGridCellLayout", new Vector2Int(c_iItemsPerRow, 2));
            SceneBuilder.Set(categorySO, "m_arSubCategories", Array.ConvertAll(_arSubCategories, _subCategory =>
            {
                CollectionSubCategory_SO subCategorySO = Item<CollectionSubCategory_SO>(_subCategory.Item1);
                SceneBuilder.Set(subCategorySO, "m_arItems", Array.ConvertAll(_subCategory.Item2, _strItem =>
                {
                    // Only items in a sub-category named exactly Schoolmates become schoolmate
                    // items; all others load as plain CollectionItem_SO.
                    CollectionItem_SO itemSO = _subCategory.Item1 == "Schoolmates" ? Schoolmate(_strItem, _strName) : Item<CollectionItem_SO>(_strItem);
                    // Each item has a conditional milestone named after it with the suffix
                    // Collected; for example, ImpCollected unlocks once the milestone Imp is
                    // unlocked.
                    ProgressionMilestoneConditional_SO collectedSO = Item<ProgressionMilestoneConditional_SO>(_strItem + "Collected");
                    ProgressionMilestoneUnlockedCondition condition = new ProgressionMilestoneUnlockedCondition();
                    SceneBuilder.Set(condition, "m_milestoneSO", Item<ProgressionMilestoneBase_SO>(_strItem));
                    // Replaces the conditional's whole condition list with that one condition.
                    SceneBuilder.Set(SceneBuilder.Get(collectedSO, "m_unlockConditionList"), "m_liConditions", new List<ProgressionMilestoneUnlockedCondition> { condition });
                    SceneBuilder.Set(itemSO, "m_collectionConditionMilestone", collectedSO);
                    // A null discovery milestone leaves the item with no discovery condition, only
                    // the collection one.
                    SceneBuilder.Set(itemSO, "m_discoveryConditionMilestone", null);
                    return itemSO;
                }));
                // The reference is built with the sub-category's name, then its m_Asset field is
                // pointed straight at the object built above.
                CollectionSubCategoryAssetReference reference = new CollectionSubCategoryAssetReference(_subCategory.Item1);
                SceneBuilder.Set(reference, "m_Asset", subCategorySO);
                return reference;
            }));
            return categorySO;
        }

        /// <summary>
        /// A schoolmate of the faction, whose info tells of the faction until its first reputation milestone.
        /// </summary>
        private SchoolmateCollectionItem_SO Schoolmate(string _strName, string _strFaction)
        {
            SchoolmateCollectionItem_SO schoolmateSO = Item<SchoolmateCollectionItem_SO>(_strName);
            SceneBuilder.Set(schoolmateSO, "m_bIsPartOfFaction", true);
            // The faction's first reputation milestone, such as Owls1, is the one that counts as
            // being part of the faction.
            SceneBuilder.Set(schoolmateSO, "m_factionUnlockedMilestoneSO", Item<ProgressionMilestoneBase_SO>(_strFaction + "1"));
            SetTexts(schoolmateSO, ("m_infoText", "Earn the " + _strFaction + "' trust to meet " + _strName));
            return schoolmateSO;
        }

        /// <summary>
        /// Wraps each text in a CustomLocalizedString and sets it on the named field of _target;
        /// with no pairs given, nothing is set.
        /// </summary>
        private static void SetTexts(object _target, params (string, string)[] _arTexts)
        {
            foreach ((string strField, string strText) in _arTexts)
            {
                SceneBuilder.Set(_target, strField, new CustomLocalizedString(strText));
            }
        }
    }
}
