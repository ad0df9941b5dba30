/*
 * Drives a single on-screen cast indicator. A start event sets the ability icon and picks the cast
 * or recovery colour, update events fill the progress circle, and stop hides the bar by setting
 * the canvas group's alpha to zero without deactivating the object. bVisible follows that alpha so
 * the owner can skip positioning hidden bars.
 */
using ELLEDEX.Entities;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
namespace ELLEDEX.UI.Ingame.EntityCastBars
{
	public class EntityCastBar : MonoBehaviour
	{
		public bool bVisible { get; private set; }

		public void OnStartCasting(EntityStartCastingEvent _event)
		{
			m_imgAbilityIcon.sprite = _event.m_abilityIcon;
			m_progressCircle.ProgressColor = _event.m_bRecovery ? m_colorRecovery : m_colorCast;
			m_canvasGroup.alpha = 1f;
			this.bVisible = true;
		}

		public void UpdateProgress(EntityUpdateCastEvent _event)
		{
			// During recovery the circle runs backwards, so it drains as recovery finishes;
			// progress 0.25 shows as 0.75 filled.
			m_progressCircle.SetProgress(_event.m_bRecovery ? (1.0f - _event.m_fProgress) : _event.m_fProgress);
		}

		public void OnStopCasting()
		{
			m_canvasGroup.alpha = 0f;
			this.bVisible = false;
		}

		public void UpdatePosition(Vector2 _v2Position)
		{
			m_rectTransform.anchoredPosition = _v2Position;
		}

		[SerializeField]
		private RectTransform m_rectTransform;

		[SerializeField]
		private CanvasGroup m_canvasGroup;

		[SerializeField]
		private Image m_imgAbilityIcon;

		[SerializeField]
		private UICircle m_progressCircle;

		[SerializeField]
		private Color m_colorCast;

		[SerializeField]
		private Color m_colorRecovery;
	}
}
