/*
 * HUD canvas with both players' health displays and a context-menu command that plays both
 * highlight animations.
 */
using UnityEngine;

namespace ELLEDEX.UI.Ingame.PlayerHealth
{
	public class PlayerHealthUI : IngameHUDCanvas
	{
		[SerializeField]
		private PlayerHealthDisplay m_healthDisplayP1;

		[SerializeField]
		private PlayerHealthDisplay m_healthDisplayP2;

		[ContextMenu("Play Highlight Animation")]
		public void PlayHighlightAnimation()
		{
			m_healthDisplayP1.PlayHighlightAnim();
			m_healthDisplayP2.PlayHighlightAnim();
		}
	}
}
