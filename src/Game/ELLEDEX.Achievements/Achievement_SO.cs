/*
 * Describes one award as a ScriptableObject: its guid, the stat and the value that stat must
 * reach, its reward and its display flags. While enabled it sits in
 * AchievementUnlocker.s_liAchievements, which OnStatModified walks to unlock it. Its unlocked
 * state is looked up by guid in the progression data. Its display data is loaded on demand through
 * Addressables by LoadDisplayData and released by UnloadDisplayData.
 */
using System;
using ELLEDEX.GameState;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ELLEDEX.Achievements
{
    /// <summary>
    /// An award: unlocked once its stat reaches its required value (see AchievementUnlocker), with its reward and what it
    /// shows, which is loaded only while it is shown.
    /// </summary>
    public class Achievement_SO : ScriptableObject
    {
        /// <summary>
        /// The unlocked state is saved under this guid, so it must be unique among awards and must
        /// not change once progress is saved.
        /// </summary>
        [SerializeField]
        private string m_strGuid = string.Empty;

        [SerializeField]
        private AssetReferenceT<AchievementDisplayData_SO> m_displayDataRef = null;

        [SerializeField]
        private GameplayStat_SO m_statSO = null;

        /// <summary>
        /// Min(1) keeps the inspector value at 1 or more; OnStatModified unlocks the award once the
        /// stat reaches it, e.g. a value of 3 unlocks at 3, 4 and so on.
        /// </summary>
        [SerializeField, Min(1)]
        private int m_iRequiredValue = 1;

        [SerializeField]
        private AchievementRewardBase_SO m_rewardSO = null;

        [SerializeField, Tooltip("If true, its name and description are not shown until it is unlocked.")]
        private bool m_bIsHidden = false;

        [SerializeField, Tooltip("If true, it is a major award, an achievement of the platform too.")]
        private bool m_bIsPlatformAchievement = false;

        [SerializeField]
        private bool m_bDontDisplayPopUp = false;

        public string strGuid
        {
            get { return m_strGuid; }
        }

        /// <summary>
        /// What it shows, while loaded (LoadDisplayData); else null.
        /// </summary>
        public AchievementDisplayData_SO DisplayDataSO
        {
            get; private set;
        }

        public GameplayStat_SO StatSO
        {
            get { return m_statSO; }
        }

        public int iRequiredValue
        {
            get { return m_iRequiredValue; }
        }

        public AchievementRewardBase_SO RewardSO
        {
            get { return m_rewardSO; }
        }

        public bool bIsHidden
        {
            get { return m_bIsHidden; }
        }

        public bool bIsPlatformAchievement
        {
            get { return m_bIsPlatformAchievement; }
        }

        public bool bDontDisplayPopUp
        {
            get { return m_bDontDisplayPopUp; }
        }

        /// <summary>
        /// Enabling and disabling add and remove the award from the unlocker's list, so only
        /// enabled awards are checked when a stat changes.
        /// </summary>
        private void OnEnable()
        {
            AchievementUnlocker.s_liAchievements.Add(this);
        }

        private void OnDisable()
        {
            AchievementUnlocker.s_liAchievements.Remove(this);
        }

        public bool bIsUnlocked()
        {
            return AchievementUnlocker.bIsUnlocked(this);
        }

        /// <summary>
        /// Loads what it shows and hands it to _onLoaded.
        /// </summary>
        public void LoadDisplayData(Action<AchievementDisplayData_SO> _onLoaded)
        {
            // DisplayDataSO is set before _onLoaded runs, so the callback and later readers of the
            // property see the same asset.
            m_displayDataRef.LoadAssetAsync().Completed += (_handle) =>
            {
                DisplayDataSO = _handle.Result;
                _onLoaded(DisplayDataSO);
            };
        }

        public void UnloadDisplayData()
        {
            // Releases the Addressables load and clears DisplayDataSO, so the property reads null
            // until the next LoadDisplayData.
            m_displayDataRef.ReleaseAsset();
            DisplayDataSO = null;
        }
    }
}
