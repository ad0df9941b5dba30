using System.Collections.Generic;
using ELLEDEX.SaveLoad;

namespace ELLEDEX.PlayerProgression
{
    /// <summary>
    /// The progression milestones the player has unlocked, kept in the progression data of SaveLoadManager.
    /// </summary>
    public static class ProgressionSaveData
    {
        public const string c_strUnlockedMilestonesKey = "UnlockedProgressionMilestones";

        private static List<string> liUnlockedMilestones
        {
            get { return SaveLoadManager.Instance.LoadProgressionDataWithKey(c_strUnlockedMilestonesKey, new List<string>()); }
        }

        public static bool bIsProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestoneSO)
        {
            return liUnlockedMilestones.Contains(_milestoneSO.name);
        }

        /// <summary>
        /// Unlocks the milestone; false when it was unlocked already.
        /// </summary>
        public static bool bUnlockProgressionMilestone(ProgressionMilestoneBase_SO _milestoneSO)
        {
            List<string> liUnlocked = liUnlockedMilestones;
            if (liUnlocked.Contains(_milestoneSO.name))
            {
                return false;
            }
            liUnlocked.Add(_milestoneSO.name);
            SaveLoadManager.Instance.SaveProgressionData(c_strUnlockedMilestonesKey, liUnlocked);
            return true;
        }
    }
}
