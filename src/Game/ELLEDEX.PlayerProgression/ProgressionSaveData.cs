using System;
using System.Collections.Generic;
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.Database;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.PlayerProgression
{
    /// <summary>
    /// The player's lasting progress (unlocked milestones and customization pieces, collected artifacts and entities,
    /// seen story recaps, rescued schoolmates), kept by name or guid in the progression data of SaveLoadManager.
    /// </summary>
    public static class ProgressionSaveData
    {
        public const string c_strUnlockedMilestonesKey = "UnlockedProgressionMilestones";
        public const string c_strUnlockedCustomizationPiecesKey = "UnlockedCustomizationPieces";
        public const string c_strCollectedArtifactsKey = "CollectedArtifacts";
        public const string c_strCollectedPropEntitiesKey = "CollectedPropEntities";
        public const string c_strCollectedBossEntitiesKey = "CollectedBossEntities";
        public const string c_strCollectedCompanionEntitiesKey = "CollectedCompanionEntities";
        public const string c_strSeenStoryActRecapsKey = "SeenStoryActRecaps";
        public const string c_strCompletedTutorialInputHintsKey = "CompletedTutorialInputHints";
        public const string c_strCollectedAchievementRewardsKey = "CollectedAchievementRewards";
        public const string c_strRuneTraySeedKey = "RuneTraySeed";
        public const string c_strRescuedSchoolmatesKey = "RescuedSchoolmates";

        public static event Action<ProgressionMilestoneBase_SO> OnProgressionMilestoneUnlocked;
        public static event Action<CharacterCustomizationItemVariant_SO> OnNonDefaultCustomizationPieceUnlocked;
        public static event Action<string> OnTutorialInputHintCompleted;

        /// <summary>
        /// The guids of the tutorial input hints the player has completed.
        /// </summary>
        public static HashSet<string> s_hashCompletedTutorialInputHints
        {
            get { return new HashSet<string>(liGetSavedList(c_strCompletedTutorialInputHintsKey)); }
        }

        /// <summary>
        /// The guids of the lost schoolmates the player has rescued.
        /// </summary>
        public static HashSet<string> s_hashRescuedSchoolmates
        {
            get { return new HashSet<string>(liGetSavedList(c_strRescuedSchoolmatesKey)); }
        }

        /// <summary>
        /// The guids of the collected artifacts, props, bosses and companions.
        /// </summary>
        public static HashSet<string> s_hashCollectedArtifacts
        {
            get { return new HashSet<string>(liGetSavedList(c_strCollectedArtifactsKey)); }
        }

        public static HashSet<string> s_hashCollectedPropEntities
        {
            get { return new HashSet<string>(liGetSavedList(c_strCollectedPropEntitiesKey)); }
        }

        public static HashSet<string> s_hashCollectedBossEntities
        {
            get { return new HashSet<string>(liGetSavedList(c_strCollectedBossEntitiesKey)); }
        }

        public static HashSet<string> s_hashCollectedCompanionEntities
        {
            get { return new HashSet<string>(liGetSavedList(c_strCollectedCompanionEntitiesKey)); }
        }

        private static List<string> liGetSavedList(string _strKey)
        {
            return SaveLoadManager.Instance.LoadProgressionDataWithKey(_strKey, new List<string>());
        }

        /// <summary>
        /// Adds _strEntry to the saved list under _strKey; false when it was there already.
        /// </summary>
        private static bool bAddToSavedList(string _strKey, string _strEntry)
        {
            List<string> liSaved = liGetSavedList(_strKey);
            if (liSaved.Contains(_strEntry))
            {
                return false;
            }
            liSaved.Add(_strEntry);
            SaveLoadManager.Instance.SaveProgressionData(_strKey, liSaved);
            return true;
        }

        /// <summary>
        /// Removes _strEntry from the saved list under _strKey; false when it was not there.
        /// </summary>
        private static bool bRemoveFromSavedList(string _strKey, string _strEntry)
        {
            List<string> liSaved = liGetSavedList(_strKey);
            if (!liSaved.Remove(_strEntry))
            {
                return false;
            }
            SaveLoadManager.Instance.SaveProgressionData(_strKey, liSaved);
            return true;
        }

        /// <summary>
        /// Whether the milestone was unlocked; a conditional milestone also while its conditions are met.
        /// </summary>
        public static bool bIsProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestoneSO)
        {
            if (liGetSavedList(c_strUnlockedMilestonesKey).Contains(_milestoneSO.name))
            {
                return true;
            }
            return _milestoneSO is ProgressionMilestoneConditional_SO conditionalSO && conditionalSO.bUnlockConditionsMet();
        }

        /// <summary>
        /// Whether the referenced milestone was unlocked; false when no loaded database holds it.
        /// </summary>
        public static bool bIsProgressionMilestoneUnlocked(ScriptableObjectDatabaseEntryReference<ProgressionMilestoneBase_SO> _milestoneRef)
        {
            return _milestoneRef.Value != null && bIsProgressionMilestoneUnlocked(_milestoneRef.Value);
        }

        /// <summary>
        /// Unlocks the milestone and tells the OnProgressionMilestoneUnlocked listeners; false when it was unlocked already.
        /// </summary>
        public static bool bUnlockProgressionMilestone(ProgressionMilestoneBase_SO _milestoneSO)
        {
            if (!bAddToSavedList(c_strUnlockedMilestonesKey, _milestoneSO.name))
            {
                return false;
            }
            OnProgressionMilestoneUnlocked?.Invoke(_milestoneSO);
            return true;
        }

        /// <summary>
        /// Takes the unlock of the milestone back; false when it was not unlocked.
        /// </summary>
        public static bool bRemoveProgressionMilestone(ProgressionMilestoneBase_SO _milestoneSO)
        {
            return bRemoveFromSavedList(c_strUnlockedMilestonesKey, _milestoneSO.name);
        }

        /// <summary>
        /// Unlocks a customization piece that the player does not have from the start and tells the
        /// OnNonDefaultCustomizationPieceUnlocked listeners; false when it was unlocked already.
        /// </summary>
        public static bool bUnlockCustomizationPiece(CharacterCustomizationItemVariant_SO _itemVariantSO)
        {
            if (!bAddToSavedList(c_strUnlockedCustomizationPiecesKey, _itemVariantSO.name))
            {
                return false;
            }
            OnNonDefaultCustomizationPieceUnlocked?.Invoke(_itemVariantSO);
            return true;
        }

        public static void SaveCollectedArtifact(string _strArtifactGuid)
        {
            bAddToSavedList(c_strCollectedArtifactsKey, _strArtifactGuid);
        }

        public static void RemoveCollectedArtifact(string _strArtifactGuid)
        {
            bRemoveFromSavedList(c_strCollectedArtifactsKey, _strArtifactGuid);
        }

        public static void SaveCollectedPropEntity(string _strEntityGuid)
        {
            bAddToSavedList(c_strCollectedPropEntitiesKey, _strEntityGuid);
        }

        public static void RemoveCollectedPropEntity(string _strEntityGuid)
        {
            bRemoveFromSavedList(c_strCollectedPropEntitiesKey, _strEntityGuid);
        }

        public static void SaveCollectedBossEntity(string _strEntityGuid)
        {
            bAddToSavedList(c_strCollectedBossEntitiesKey, _strEntityGuid);
        }

        public static void RemoveCollectedBossEntity(string _strEntityGuid)
        {
            bRemoveFromSavedList(c_strCollectedBossEntitiesKey, _strEntityGuid);
        }

        public static void SaveCollectedCompaniedEntity(string _strEntityGuid)
        {
            bAddToSavedList(c_strCollectedCompanionEntitiesKey, _strEntityGuid);
        }

        public static void RemoveCollectedCompaniedEntity(string _strEntityGuid)
        {
            bRemoveFromSavedList(c_strCollectedCompanionEntitiesKey, _strEntityGuid);
        }

        /// <summary>
        /// Keeps the reward of the achievement (by guid) as collected.
        /// </summary>
        public static void OnAchievementRewardCollected(string _strAchievementGuid)
        {
            bAddToSavedList(c_strCollectedAchievementRewardsKey, _strAchievementGuid);
        }

        public static bool bHasCollectedRewardOfAchievement(string _strAchievementGuid)
        {
            return liGetSavedList(c_strCollectedAchievementRewardsKey).Contains(_strAchievementGuid);
        }

        public static void AddSeenStoryActRecap(string _strStoryActGuid)
        {
            bAddToSavedList(c_strSeenStoryActRecapsKey, _strStoryActGuid);
        }

        /// <summary>
        /// Keeps the lost schoolmate (by guid) as rescued; false when it was rescued already.
        /// </summary>
        public static bool bRescueLostSchoolmate(string _strGuid)
        {
            return bAddToSavedList(c_strRescuedSchoolmatesKey, _strGuid);
        }

        /// <summary>
        /// Takes the rescue of the lost schoolmate (by guid) back; false when it was not rescued.
        /// </summary>
        public static bool bRemoveRescuedSchoolmate(string _strGuid)
        {
            return bRemoveFromSavedList(c_strRescuedSchoolmatesKey, _strGuid);
        }

        /// <summary>
        /// Keeps the tutorial input hint as completed and tells the OnTutorialInputHintCompleted listeners.
        /// </summary>
        public static void CompleteTutorialInputHint(string _strGuid)
        {
            if (bAddToSavedList(c_strCompletedTutorialInputHintsKey, _strGuid))
            {
                OnTutorialInputHintCompleted?.Invoke(_strGuid);
            }
        }

        /// <summary>
        /// The seed the player laid out in the rune tray, for the next run ("" when none).
        /// </summary>
        public static string GetRuneTraySeed()
        {
            return SaveLoadManager.Instance.LoadProgressionDataWithKey(c_strRuneTraySeedKey, "");
        }

        public static void SaveRuneTraySeed(string _strSeed)
        {
            SaveLoadManager.Instance.SaveProgressionData(c_strRuneTraySeedKey, _strSeed);
        }
    }
}
