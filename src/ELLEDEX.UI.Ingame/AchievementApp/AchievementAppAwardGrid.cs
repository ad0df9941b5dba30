using LB_Utility.Maths;
using ELLEDEX.Achievements;
using ELLEDEX.PlayerProgression;
using ELLEDEX.UI.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace ELLEDEX.UI.Ingame.AchievementApp
{
	/// <summary>
	/// Pages one sub-category's achievements through a fixed set of award displays, so the display
	/// count sets the items per page.
	/// </summary>
	public class AchievementAppAwardGrid : MonoBehaviour
	{
        // Inspector
        [SerializeField] private AchievementAppConstants_SO m_constantsSO = null;

        [SerializeField] private CanvasGroup m_gridCanvasGroup = default;
        [SerializeField] private ArrayUiElementSpawner<AchievementAppAwardDisplay> m_elementSpawner = default;
		[SerializeField] private ListUiElementSpawner<Toggle> m_pageToggleSpawner = default;



		// Fields
		private ToggleGroup m_pageToggleGroup;

		private int m_iCurrentPage;
		private int m_iTotalPages;
		private Achievement_SO[] m_arAchievements;
		private int m_iLoadedDisplayDatas;


		// Properties
		private int iGridItemsPerPage => m_elementSpawner.arElements.Length;

		private List<Toggle> liPageToggles => m_pageToggleSpawner.liElements;

		private AchievementAppAwardDisplay[] arAwardDisplays => m_elementSpawner.arElements;

		private int iItemDisplayCount => arAwardDisplays.Length;


		// Monobehaviour
		private void OnDestroy()
		{
			// Unsubscribes the spawner callback added in Awake.
			m_pageToggleSpawner.OnNewElementSpawned -= InitializeNewPageToggle;
		}

		private void Awake()
		{
			InitializeCollectionItemDisplays();

			// Get sub category toggle group, initialize page UI and be notified when any are spawned
			m_pageToggleGroup = m_pageToggleSpawner.rtParent.GetComponent<ToggleGroup>();
			m_pageToggleSpawner.OnNewElementSpawned += InitializeNewPageToggle;
		}


		// Methods
		private void InitializeCollectionItemDisplays()
		{
			for (int iIndex = 0; iIndex < iItemDisplayCount; iIndex++)
				arAwardDisplays[iIndex].iIndex = iIndex;
		}

		internal void UnloadItems()
		{
			// Unload last loaded achievements
			if (m_arAchievements != null)
			{
				for (int iIndex = 0; iIndex < m_arAchievements.Length; iIndex++)
					if (m_arAchievements[iIndex] != null)
						m_arAchievements[iIndex].UnloadDisplayData();

				m_arAchievements = null;
			}

			// Disable all previous awards
			for (int iIndex = 0; iIndex < arAwardDisplays.Length; iIndex++)
				arAwardDisplays[iIndex].gameObject.SetActive(false);

			m_iLoadedDisplayDatas = 0;
			m_iTotalPages = 0;

			UpdatePageToggleActiveStates();
		}

		internal void EnableGrid(bool _bEnable)
		{
			// Hides and blocks input through the canvas group while the GameObject stays active.
			m_gridCanvasGroup.alpha = _bEnable ? 1 : 0;
			m_gridCanvasGroup.blocksRaycasts = _bEnable;
		}

		internal void LoadSubCategory(AchievementSubCategory_SO _subCategorySO)
		{
			// Releases display data from the previous sub-category before the array is replaced.
			UnloadItems();

			// Initialize total page count and get all achievements from passed SO
			m_arAchievements = _subCategorySO.arAchievements;
			// Example: 10 achievements over 4 displays gives CeilToInt(2.5) = 3 pages; a null
			// array gives 0.
			m_iTotalPages = m_arAchievements != null ? Mathf.CeilToInt(m_arAchievements.Length / (float)iGridItemsPerPage) : 0;

			// Load all display data from registered achievements
			// Set display data within the single async local function passed to the achievement SO to cache visuals when finished loading
			for (int iIndex = 0; iIndex < m_arAchievements.Length; iIndex++)
			{
				// Keep track of an iterator to enable all displays instantly BEFORE the DisplayData actually loads
				// This will give the awards a grayed out appearance, signaling the player that the achievement is loading
				int iDisplayIndex = iIndex;
				var achievementSO = m_arAchievements[iIndex];
				// A null entry gets no callback, so it must be counted here or the loaded count
				// would never reach the array length.
				if (achievementSO == null)
				{
					// Count an empty entry as loaded, so the last load still finishes the sub-category
					if (++m_iLoadedDisplayDatas == m_arAchievements.Length)
						OnAllAssetsLoaded();
					continue;
				}

				// Enable display and add empty content to prevent delayed VFXs
				if (iDisplayIndex < iGridItemsPerPage)
				{
					// Only entries that land on the first page get a display while loading.
					var display = arAwardDisplays[iIndex];
					display.EnableLoadingVisuals();
					display.gameObject.SetActive(true);
				}

				// Load display data from achievement SO
				void OnAchievementDisplayLoaded(AchievementDisplayData_SO _displayDataSO)
				{
					// Counts every callback, including those for entries beyond the first page, so
					// completion waits for all of them.
					m_iLoadedDisplayDatas++;

					// Update visuals of spawned displays
					if (iDisplayIndex < iGridItemsPerPage)
						SetAwardDataInDisplay(arAwardDisplays[iDisplayIndex], achievementSO);

					if (m_iLoadedDisplayDatas == m_arAchievements.Length)
						OnAllAssetsLoaded();
				}
				achievementSO.LoadDisplayData(OnAchievementDisplayLoaded);
			}
		}

		private void OnAllAssetsLoaded()
		{
			UpdatePageToggleActiveStates();
			// Without notify, so the toggle listener does not also load the page and play its
			// sound.
			m_pageToggleSpawner.GetElementAt(0).SetIsOnWithoutNotify(true); // Set to first page for all sub category loads
			m_iCurrentPage = 0;
		}

		internal bool bTryNavigatePage(int _iDirection)
		{
			// Do not navigate pages if only one page available
			if (m_iTotalPages < 2)
				return false;

			UIManager.PlaySwitchPageSFX();

			// Clamp proposed page
			int iGoToPageIndex = m_iCurrentPage;
			MathHelper.ModifyZeroBasedIndex(ref iGoToPageIndex, _iDirection, m_iTotalPages);
			// Selected without notify because LoadPage is called directly below; a notified change
			// would load it twice.
			m_pageToggleSpawner.GetElementAt(iGoToPageIndex).SetIsOnWithoutNotify(true);

			// Load enabled items into displays
			LoadPage(iGoToPageIndex);

			return true;
		}

		private void LoadPage(int _iPage)
		{
			m_iCurrentPage = _iPage;

			// Load next items into displays
			LoadItemsIntoDisplays(m_iCurrentPage * iGridItemsPerPage);
		}

		/// <summary>
		/// Fills displays from a flat index, e.g. page 2 with 4 per page starts at 8. Displays past
		/// the end of the array or on a null entry are hidden.
		/// </summary>
		private void LoadItemsIntoDisplays(int _iStartAchievementIndex)
		{
			int iAchievementIndex = _iStartAchievementIndex;

			for (int iDisplayIndex = 0; iDisplayIndex < iItemDisplayCount; iDisplayIndex++)
			{
				var display = arAwardDisplays[iDisplayIndex];

				// Enable display and add data if available
				bool bEnableDisplay = iDisplayIndex < iGridItemsPerPage && m_arAchievements != null && iAchievementIndex < m_arAchievements.Length && m_arAchievements[iAchievementIndex] != null;
				if (bEnableDisplay)
				{
					var achievement = m_arAchievements[iAchievementIndex];
					SetAwardDataInDisplay(display, achievement);
				}

				display.gameObject.SetActive(bEnableDisplay);
				iAchievementIndex++;
			}
		}

		public void SetAwardDataInDisplay(AchievementAppAwardDisplay _awardDisplay, Achievement_SO _achievementSO)
		{
			bool bIsUnlocked = _achievementSO.bIsUnlocked();

			var act3CompletedMilestone = m_constantsSO.Act3CompletedMilestone;
			bool bIsAct3Completed = ProgressionSaveData.bIsProgressionMilestoneUnlocked(act3CompletedMilestone);
			// Unlocked shows untinted. Hidden achievements keep the hidden tint until the act 3
			// milestone is unlocked, then share the locked tint.
			var colorTint = bIsUnlocked ? Color.white : _achievementSO.bIsHidden && !bIsAct3Completed ? m_constantsSO.HiddenAchievementColor : m_constantsSO.LockedAchievementColor;

			Sprite rewardIcon = null;
			bool bPlayRewardAnimation = bIsUnlocked;
			// Without a reward, the animation follows the unlock state alone. With one, it plays
			// only while the reward is unlocked but not yet collected, and the collected icon
			// replaces the reward icon.
			if (_achievementSO.RewardSO != null)
			{
				bool bIsCollected = ProgressionSaveData.bHasCollectedRewardOfAchievement(_achievementSO.strGuid);
				rewardIcon = bIsCollected ? m_constantsSO.CollectedRewardIcon : _achievementSO.RewardSO.Icon;
				bPlayRewardAnimation = bIsUnlocked && !bIsCollected;
			}

			_awardDisplay.SetItemData(_achievementSO.DisplayDataSO.Icon, colorTint, rewardIcon, bPlayRewardAnimation);
			// Overwrites the slot index set in Awake with the achievement's position in the whole
			// array; Array.IndexOf gives -1 if it is not there.
			_awardDisplay.iIndex = System.Array.IndexOf(m_arAchievements, _achievementSO);
		}

		private void UpdatePageToggleActiveStates()
		{
			m_pageToggleGroup.gameObject.SetActive(m_iTotalPages > 1);
			// Covers both existing toggles and needed pages, so surplus toggles left from a larger
			// sub-category are hidden.
			int iMaxTotalPages = Mathf.Max(m_iTotalPages, liPageToggles.Count);
			for (int iIndex = 0; iIndex < iMaxTotalPages; iIndex++)
			{
				var toggle = m_pageToggleSpawner.GetElementAt(iIndex);
				bool bPageIndexValid = iIndex < m_iTotalPages;
				toggle.gameObject.SetActive(bPageIndexValid);
			}
		}

		private void InitializeNewPageToggle(Toggle _toggle, int _iIndex)
		{
			_toggle.SetIsOnWithoutNotify(false);
			_toggle.group = m_pageToggleGroup;
			// The lambda captures this toggle's index, tying each toggle to one page.
			_toggle.onValueChanged.AddListener((_bValue) => OnPageToggleValueChanged(_bValue, _iIndex));
		}

		private void OnPageToggleValueChanged(bool _bValue, int _iIndex)
		{
			// The toggle group also reports the deselected toggle with false; only the newly
			// selected one loads a page.
			if (!_bValue)
				return;

			UIManager.PlayButtonPressSFX();
			LoadPage(_iIndex);
		}
	}
}
