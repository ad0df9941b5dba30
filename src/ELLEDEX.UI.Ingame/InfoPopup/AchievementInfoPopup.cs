/*
 * Shows a popup for each unlocked achievement, and a serialized flag decides whether this instance
 * handles platform (major) or other (minor) achievements. Unlock events from AchievementUnlocker
 * are filtered by that flag and by the achievement's don't-display flag. Each accepted achievement
 * loads its display data asynchronously, the data is queued, and the popup system is notified
 * through OnPopUpQueueChanged. TrySetActive only peeks at the front entry, and
 * OnPopupRemovedFromQueue later dequeues it and releases it through Addressables. The popup is
 * held back while any UI screen is open or the player is in combat, and skipping this popup type
 * releases everything still queued.
 */
#nullable enable
using System.Collections.Generic;
using ELLEDEX.Achievements;
using ELLEDEX.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.InfoPopup {
    /// <summary>
    /// Pop up specific for Achievements.
    /// </summary>
    public class AchievementInfoPopup : InfoPopUpBase {
        /// <summary>
        /// Picks which achievements this instance accepts: platform achievements when true, all
        /// others when false. It also selects the priority.
        /// </summary>
        [SerializeField] [Tooltip("If true, only displays major achievements. If false, only displays minor achievements.")] private bool m_bMajorAchievementPopup;
        
        [SerializeField] private Image m_imgIcon = null!;
        [SerializeField] private TextMeshProUGUI m_txtAchievementName = null!;
        [SerializeField] private TextMeshProUGUI m_txtAchievementType = null!;
        [SerializeField] private TextMeshProUGUI m_txtAchievementDescription = null!;
        /// <summary>
        /// Loaded display data waiting to be shown. The queue is created lazily on the first load
        /// and set back to null by DisposeQueue, so readers must handle null. Each entry is an
        /// Addressables asset that has to be released once it is dropped.
        /// </summary>
        private Queue<AchievementDisplayData_SO> m_queueDisplayDatas = null!;
        
        /// <summary>
        /// Mirrors the player's combat state from EntityManager's event, and stays false until the
        /// first event arrives.
        /// </summary>
        private bool m_bInCombat;

        /// <summary>
        /// Major achievements get their own priority, so the two instances are ordered separately
        /// in the popup queue.
        /// </summary>
        public override PopUpPriority ePopupPriority => m_bMajorAchievementPopup 
            ? PopUpPriority.AchievementMajor
            : PopUpPriority.Achievement;
        
        private void OnDestroy() {
            AchievementUnlocker.OnAchievementUnlocked -= OnAchievementUnlocked;
            EntityManager.OnPlayerCombatStateChanged -= OnPlayerCombatStateChanged;
            DisposeQueue();
        }

        /// <summary>
        /// Releases every display asset still queued and drops the queue. A later load recreates it
        /// through the ??= in OnDisplayDataLoaded.
        /// </summary>
        private void DisposeQueue() {
            if (m_queueDisplayDatas == null || m_queueDisplayDatas.Count == 0) {
                return;
            }
            
            while (m_queueDisplayDatas.Count > 0) {
                Addressables.Release(m_queueDisplayDatas.Dequeue());
            }
            m_queueDisplayDatas = null!;
        }

        protected override void Awake() {
            base.Awake();
            AchievementUnlocker.OnAchievementUnlocked += OnAchievementUnlocked;
            EntityManager.OnPlayerCombatStateChanged += OnPlayerCombatStateChanged;
        }

        private void OnPlayerCombatStateChanged(bool _bInCombat) {
            m_bInCombat = _bInCombat;
        }

        internal override bool bCanSetActive() {
            return base.bCanSetActive() && !UI.Core.UIScreenBase.s_bAnyUiActive && !m_bInCombat;
        }

        private void OnAchievementUnlocked(Achievement_SO _achievementSO) {
            // This is true when the platform flag equals m_bMajorAchievementPopup, so only the
            // instance with the matching setting accepts the achievement.
            bool bValidPopup = (_achievementSO.bIsPlatformAchievement && m_bMajorAchievementPopup)
                               || (!_achievementSO.bIsPlatformAchievement && !m_bMajorAchievementPopup);
            if (_achievementSO.bDontDisplayPopUp || !bValidPopup) {
                return;
            }
            // The load is asynchronous, and its result arrives in OnDisplayDataLoaded.
            _achievementSO.LoadDisplayData(OnDisplayDataLoaded);
        }

        private void OnDisplayDataLoaded(AchievementDisplayData_SO _displayDataSO) {
            m_queueDisplayDatas ??= new Queue<AchievementDisplayData_SO>();
            m_queueDisplayDatas.Enqueue(_displayDataSO);
            OnPopUpQueueChanged?.Invoke(this);
        }

        internal override void TrySetActive() {
            if (m_queueDisplayDatas == null || m_queueDisplayDatas.Count == 0) {
                return;
            }
            // Peek rather than Dequeue keeps the shown asset in the queue, and so loaded, until
            // OnPopupRemovedFromQueue releases it.
            SetPopUpInfo(m_queueDisplayDatas.Peek());
            base.TrySetActive();
        }

        internal override void OnPopupRemovedFromQueue() {
            // Pairs with the Peek in TrySetActive by removing and releasing the entry that was
            // just displayed.
            Addressables.Release(m_queueDisplayDatas.Dequeue());
        }

        private void SetPopUpInfo(AchievementDisplayData_SO _awardSO) {
            m_imgIcon.sprite = _awardSO.Icon;
            m_txtAchievementName.text = _awardSO.Name;
            m_txtAchievementType.text = _awardSO.Type;
            m_txtAchievementDescription.text = _awardSO.Description;
        }

        internal override void OnPopupOfTypeSkipped() {
            DisposeQueue();
        }
    }
}
