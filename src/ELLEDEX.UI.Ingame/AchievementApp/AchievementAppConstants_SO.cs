/*
 * Asset that holds the achievement app's shared tints, collected-reward icon and localized texts,
 * and exposes them as read-only properties. The subcategory tooltip text has no property of its
 * own and is reached only through the progress-text helper, which builds strings such as "3/10 "
 * followed by the localized text.
 */
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.AchievementApp
{
	public class AchievementAppConstants_SO : ScriptableObject
	{
		// Inspector
		[SerializeField] private Color m_lockedAchievementColor;
		[SerializeField] private Color m_hiddenAchievementColor;
		[SerializeField] private Color m_collectedRewardColor;
		/// <summary>
		/// These two colours start as gray and white when the asset is created and can then be
		/// changed in the inspector.
		/// </summary>
		[SerializeField] private Color m_subCategoryTitleColor = Color.gray;
		[SerializeField] private Color m_collectedItemTooltipColor = Color.white;
		[SerializeField] private Sprite m_collectedRewardIcon;
		[SerializeField] private CustomLocalizedString m_lockedHiddenAwardName;
		[SerializeField] private CustomLocalizedString m_lockedHiddenAwardDescription;
		[SerializeField] private CustomLocalizedString m_collectedAwardSubCategoryTooltipText;
		[SerializeField] private CustomLocalizedString m_completedSubCategoryNameAdditionText;
		[SerializeField] private ProgressionMilestoneBase_SO m_act3CompletedMilestone; // Show awards if act 3 completed


		// Properties
		public Color LockedAchievementColor => m_lockedAchievementColor;
		public Color HiddenAchievementColor => m_hiddenAchievementColor;
		public Color CollectedRewardColor => m_collectedRewardColor;
		public Color SubCategoryTitleColor => m_subCategoryTitleColor;
		public Color CollectedItemTooltipColor => m_collectedItemTooltipColor;
		public Sprite CollectedRewardIcon => m_collectedRewardIcon;
		public CustomLocalizedString LockedHiddenAwardName => m_lockedHiddenAwardName;
		public CustomLocalizedString LockedHiddenAwardDescription => m_lockedHiddenAwardDescription;
		public CustomLocalizedString CompletedSubCategoryNameAdditionText => m_completedSubCategoryNameAdditionText;
		public ProgressionMilestoneBase_SO Act3CompletedMilestone => m_act3CompletedMilestone;


		// Methods

		public string strGetSubCategoryCollectionStateText(int _iItemCount, int _iCollected) => $"{_iCollected}/{_iItemCount} {m_collectedAwardSubCategoryTooltipText.strGetLocalizedText()}";
	}
}
