/*
 * Drives one award cell in the achievement grid through three visual states: cleared (content
 * hidden and not interactive), loading (only the loading visuals shown, still not interactive) and
 * filled (award icon, tint and an optional reward badge, now interactive). Pointer enter and exit
 * on the cell's selectable are forwarded through one static event that passes the cell itself, so
 * a single listener can serve every cell and tell them apart by iIndex. Awake must run before
 * pointer events can be forwarded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.AchievementApp
{
	public class AchievementAppAwardDisplay : MonoBehaviour
	{
		// Events
		internal delegate void AwardDisplayPointerEvent(AchievementAppAwardDisplay _display, bool _bPointerEntered);
		/// <summary>
		/// Static, so it is shared by all cells; listeners receive the cell plus true on enter and
		/// false on exit.
		/// </summary>
		internal static event AwardDisplayPointerEvent OnAwardDisplayPointerChanged;


		// Properties
		internal int iIndex { get; set; }


		// Inspector
		[SerializeField] private Selectable m_selectable = default;
		[SerializeField] private CanvasGroup m_canvasGroupContent = default;
		[SerializeField] private CanvasGroup m_canvasGroupAward = default;
		[SerializeField] private Image m_imgAwardIcon = default;
		[SerializeField] private Image m_imgReward = default;
		[SerializeField] private Animation m_rewardAnimation = default;
		[SerializeField] private GameObject m_goLoadingVisuals = default;


		// Monobehaviour
		private void Awake()
		{
			m_selectable.OnPointerEntered += OnPointerEnteredSelectable;
			m_selectable.OnPointerExited += OnPointerExitedSelectable;
		}


		// Methods
		internal void ClearContent()
		{
			// Only the outer content group is faded here; the award group keeps its last alpha
			// until a later call sets it again.
			m_canvasGroupContent.alpha = 0f;
			m_selectable.interactable = false;
			m_goLoadingVisuals.SetActive(false);
		}

		internal void EnableLoadingVisuals()
		{
			m_selectable.interactable = false;
			// Hides the award layer inside the visible content group, so only the loading visuals
			// show.
			m_canvasGroupAward.alpha = 0f;
			m_goLoadingVisuals.SetActive(true);
			m_canvasGroupContent.alpha = 1f;
		}

		/// <summary>
		/// Gives no reward sprite and no animation, so the reward image ends at alpha 0 and the
		/// animation is reset.
		/// </summary>
		internal void SetItemData(Sprite _awardIcon, Color _awardTint) => SetItemData(_awardIcon, _awardTint, null, false);

		internal void SetItemData(Sprite _awardIcon, Color _awardTint, Sprite _rewardIcon, bool _bPlayRewardAnimation)
		{
			// Disable loading visuals and set visuals
			m_goLoadingVisuals.SetActive(false);
			m_imgAwardIcon.sprite = _awardIcon;
			m_imgAwardIcon.color = _awardTint;
			m_imgReward.sprite = _rewardIcon;
			// The badge is hidden through renderer alpha rather than by deactivating the image: a
			// null sprite gives alpha 0.
			m_imgReward.canvasRenderer.SetAlpha(_rewardIcon != null ? 1 : 0);
			m_canvasGroupAward.alpha = 1f;

			m_selectable.interactable = true;
			m_canvasGroupContent.alpha = 1f;

			// Animate reward badges
			if (_bPlayRewardAnimation)
				m_rewardAnimation.Play();
			else
			{
				// Rewinding before stopping returns the badge animation to its start, so a reused
				// cell does not keep a pose from an earlier play.
				m_rewardAnimation.Rewind();
				m_rewardAnimation.Stop();
			}
		}

		private void OnPointerEnteredSelectable() => OnAwardDisplayPointerChanged?.Invoke(this, true);
		private void OnPointerExitedSelectable() => OnAwardDisplayPointerChanged?.Invoke(this, false);
	}
}
