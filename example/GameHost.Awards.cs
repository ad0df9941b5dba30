using System;
using System.Collections.Generic;
using System.Linq;
using ELLEDEX.Achievements;
using ELLEDEX.Audio.CoreAudio;
using ELLEDEX.GameState;
using ELLEDEX.Loca;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;
using ELLEDEX.UI.Ingame.AchievementApp;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The awards app's parts and the game's awards as its assets hold them: categories with their sub-categories and
    /// awards, each unlocked by a stat of the game, some with a customization piece as reward (the stat command of the
    /// pursuits counts a stat of the run).
    /// </summary>
    public sealed partial class GameHost
    {
        /// <summary>
        /// The awards by category and sub-category: name, the stat that counts towards it, the value it requires and the
        /// customization piece it rewards (null: none); an award without a name is an empty entry of its sub-category.
        /// </summary>
        private static readonly (string, string, (string, string, int, string)[])[] s_arAwards =
        {
            ("Combat", "Foes", new[] { ("FirstBlood", "FoesDefeated", 1, "RedScarf"), ("Brawler", "FoesDefeated", 10, "IronHelmet"), ("Slayer", "FoesDefeated", 3, "GoldenCrown") }),
            ("Combat", "Spells", new[] { ("Spellcaster", "SpellsCast", 5, (string)null) }),
            ("Exploration", "Secrets", new[] { ("Curious", "SecretsSolved", 1, "Lantern"), (null, null, 0, null), ("Cartographer", "SecretsSolved", 5, (string)null) }),
        };

        /// <summary>
        /// Set on the first build only; later builds hand the same categories to the app without
        /// running the loop below again, which appends to each category's sub-categories.
        /// </summary>
        private AchievementCategory_SO[] m_arAwardCategories;

        private void BuildAwards(SceneBuilder _builder)
        {
            AchievementAppScreen awardsApp = Find("SmartphoneApps").GetComponentInChildren<AchievementAppScreen>(true);
            awardsApp.gameObject.AddComponent<ToggleGroup>();
            ((AchievementAppSubCategoryGrid)SceneBuilder.Get(awardsApp, "m_subCategoryGrid")).gameObject.AddComponent<ToggleGroup>();

            // The award grid spawns the toggles of its pages under a parent of their own, shown while there are pages.
            AchievementAppAwardGrid awardGrid = (AchievementAppAwardGrid)SceneBuilder.Get(awardsApp, "m_awardGrid");
            object pageToggleSpawner = SceneBuilder.Get(awardGrid, "m_pageToggleSpawner");
            // Object.Destroy takes effect at the end of the frame, so the list is replaced below
            // and keeps no toggle that is about to be destroyed.
            foreach (Toggle toggle in (List<Toggle>)SceneBuilder.Get(pageToggleSpawner, "m_liElements"))
            {
                Object.Destroy(toggle.gameObject);
            }
            SceneBuilder.Set(pageToggleSpawner, "m_liElements", new List<Toggle>());
            // The new "Pages" parent carries a ToggleGroup for the page toggles that the spawner
            // makes under it.
            SceneBuilder.Set(pageToggleSpawner, "m_rtParent", _builder.Create("Pages", awardGrid.transform, typeof(ToggleGroup)).transform);
            InputHint(SceneBuilder.Get(awardsApp, "m_collectRewardInputSO"), "Hold to collect", RewiredConsts.Actions.UISubmit);

            // The app's constants, one asset for the screen and its grid.
            object constantsSO = SceneBuilder.Get(awardsApp, "m_constantsSO");
            // The grid shares the screen's constants asset, so the colours and text set below
            // reach both.
            SceneBuilder.Set(awardGrid, "m_constantsSO", constantsSO);
            SceneBuilder.Set(constantsSO, "m_lockedAchievementColor", new Color(0.5f, 0.5f, 0.5f, 1f));
            SceneBuilder.Set(constantsSO, "m_collectedRewardColor", new Color(0.5f, 0.5f, 0.5f, 1f));
            SceneBuilder.Set(constantsSO, "m_collectedAwardSubCategoryTooltipText", new CustomLocalizedString("awards unlocked"));
            SceneBuilder.Set(ScriptableObject.CreateInstance<CoreUIAudioConstants>(), "m_sfxButtonPress", SceneBuilder.Get(Find("[Managers]").GetComponent<UIManager>(), "m_sfxButtonPress"));

            if (m_arAwardCategories == null)
            {
                // Each entry appends one sub-category to its category in table order, so Combat
                // ends up with Foes, then Spells.
                foreach ((string strCategory, string strSubCategory, (string, string, int, string)[] arAwards) in s_arAwards)
                {
                    AchievementSubCategory_SO subCategorySO = Item<AchievementSubCategory_SO>(strSubCategory);
                    // A nameless entry becomes a null slot that keeps its place: Secrets holds
                    // Curious, null and Cartographer.
                    SceneBuilder.Set(subCategorySO, "m_arAchievements", Array.ConvertAll(arAwards, _award => _award.Item1 == null ? null : Award(_award.Item1, _award.Item2, _award.Item3, _award.Item4)));
                    AchievementCategory_SO categorySO = Item<AchievementCategory_SO>(strCategory);
                    SceneBuilder.Set(categorySO, "m_arSubCategories", categorySO.arSubCategories.Append(subCategorySO).ToArray());
                }
                // The order in which the app lists its categories is fixed here and does not
                // follow the table.
                m_arAwardCategories = new[] { Item<AchievementCategory_SO>("Combat"), Item<AchievementCategory_SO>("Exploration") };
            }
            SceneBuilder.Set(awardsApp, "m_arCollectionCategories", m_arAwardCategories);
        }

        /// <summary>
        /// An award as its asset holds it: its guid is its name, what it shows is loaded from its own asset.
        /// </summary>
        private Achievement_SO Award(string _strName, string _strStat, int _iRequiredValue, string _strReward)
        {
            Achievement_SO achievementSO = ScriptableObject.CreateInstance<Achievement_SO>();
            achievementSO.name = _strName;
            // The reference's guid is the award's name, the same string that is set as the award's
            // own guid below.
            AssetReferenceT<AchievementDisplayData_SO> displayDataRef = new AssetReferenceT<AchievementDisplayData_SO>(_strName);
            AchievementDisplayData_SO displayDataSO = Item<AchievementDisplayData_SO>(_strName);
            // For example, ("Brawler", "FoesDefeated", 10) reads "Reach 10 " followed by
            // PrettyWords of "FoesDefeated".
            SceneBuilder.Set(displayDataSO, "m_description", new CustomLocalizedString("Reach " + _iRequiredValue + " " + PrettyWords(_strStat)));
            // The reference holds the same display data object whose description is set above.
            SceneBuilder.Set(displayDataRef, "m_Asset", displayDataSO);
            SceneBuilder.Set(achievementSO, "m_strGuid", _strName);
            SceneBuilder.Set(achievementSO, "m_displayDataRef", displayDataRef);
            SceneBuilder.Set(achievementSO, "m_statSO", Item<GameplayStat_SO>(_strStat));
            SceneBuilder.Set(achievementSO, "m_iRequiredValue", _iRequiredValue);
            // A null reward name leaves the award with no reward.
            SceneBuilder.Set(achievementSO, "m_rewardSO", _strReward == null ? null : Item<CustomizationPieceAchievementReward_SO>(_strReward));
            return achievementSO;
        }
    }
}
