/*
 * Describes one smartphone app as an asset. It holds the app's icon, its SmartphoneApp value, its
 * localized title, type and description, a flag for skipping the unlock popup, the
 * favourite-by-default flag, and the unlock conditions, and exposes all of these read-only.
 */
using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;
using UnityEngine.Localization;

namespace ELLEDEX.UI.Ingame.Smartphone
{
    [CreateAssetMenu]
    public class SmartphoneScreenDataSO : ScriptableObject
    {
        [SerializeField] private Sprite m_icon = null;
        /// <summary>
        /// The app value this asset stands for; it stays None until set in the asset.
        /// </summary>
        [SerializeField] private SmartphoneApp m_eAppType = SmartphoneApp.None;
        [SerializeField] private bool m_bSkipUnlockedPopup = false;
        [SerializeField] private LocalizedString m_localizedTitle = null;
        [SerializeField] private LocalizedString m_localizedType = null;
        [SerializeField] private LocalizedString m_localizedDescription = null;

        [Tooltip("If true, will mark this App as favorite once it is unlocked if there are free favorite slots.")]
        [SerializeField] private bool m_bIsFavoriteByDefault = true;

        /// <summary>
        /// Built with the player filter on, and readable only inside the assembly through
        /// UnlockConditionList.
        /// </summary>
        [SerializeField] private ProgressionMilestoneDataConditionList m_unlockConditionList = new ProgressionMilestoneDataConditionList(bWithPlayerFilter: true);

        public Sprite Icon { get { return m_icon; } }
        public bool bSkipUnlockedPopup { get { return m_bSkipUnlockedPopup; } }

        /// <summary>
        /// These getters resolve the text again on every call, so the result follows whichever
        /// locale is active at the time.
        /// </summary>
        public string strGetName() { return m_localizedTitle.GetLocalizedString(); }
        public string strGetType() { return m_localizedType.GetLocalizedString(); }
        public string strGetDescription() { return m_localizedDescription.GetLocalizedString(); }
        public SmartphoneApp eAppType { get { return m_eAppType; } }
        public bool bIsFavoriteByDefault { get { return m_bIsFavoriteByDefault; }  }
        internal ProgressionMilestoneDataConditionList UnlockConditionList { get { return m_unlockConditionList; } }
    }
}
