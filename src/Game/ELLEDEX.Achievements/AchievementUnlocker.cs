using System;
using System.Collections.Generic;
using ELLEDEX.GameState;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.Achievements
{
    /// <summary>
    /// Unlocks the loaded awards whose stat reaches their required value, keeps the unlocked ones by guid in the
    /// progression data and tells the OnAchievementUnlocked listeners.
    /// </summary>
    public static class AchievementUnlocker
    {
        public const string c_strUnlockedAchievementsKey = "UnlockedAchievements";

        public static event Action<Achievement_SO> OnAchievementUnlocked;

        /// <summary>
        /// The loaded awards (each adds itself while enabled).
        /// </summary>
        internal static readonly List<Achievement_SO> s_liAchievements = new List<Achievement_SO>();

        private static List<string> liGetUnlockedGuids()
        {
            return SaveLoadManager.Instance.LoadProgressionDataWithKey(c_strUnlockedAchievementsKey, new List<string>());
        }

        public static bool bIsUnlocked(Achievement_SO _achievementSO)
        {
            return liGetUnlockedGuids().Contains(_achievementSO.strGuid);
        }

        /// <summary>
        /// The stat now has the value _iValue (over all runs): its awards that require no more are unlocked.
        /// </summary>
        public static void OnStatModified(GameplayStat_SO _statSO, int _iValue)
        {
            foreach (Achievement_SO achievementSO in s_liAchievements.ToArray())
            {
                if (achievementSO.StatSO != _statSO || _iValue < achievementSO.iRequiredValue || bIsUnlocked(achievementSO))
                {
                    continue;
                }
                List<string> liUnlockedGuids = liGetUnlockedGuids();
                liUnlockedGuids.Add(achievementSO.strGuid);
                SaveLoadManager.Instance.SaveProgressionData(c_strUnlockedAchievementsKey, liUnlockedGuids);
                OnAchievementUnlocked?.Invoke(achievementSO);
            }
        }
    }
}
