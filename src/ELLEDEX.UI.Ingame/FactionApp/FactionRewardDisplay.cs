/*
 * Shows one faction reward's state by fading its background and pending marker, and keeps the
 * state flags that the faction tooltip reads to pick its text and color.
 */
using UnityEngine;
using UnityEngine.UI;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame.FactionApp
{
    public class FactionRewardDisplay : MonoBehaviour
    {
        [SerializeField]
        [Range(0f, 1f)]
        private float m_fRewardLockedBgAlpha = .5f;

        [SerializeField]
        private Selectable m_selectable;

        [SerializeField]
        private Image m_imgBackground;

        [SerializeField]
        private Image m_imgPendingReward;

        public Selectable Selectable => m_selectable;
        public bool bUnlocked  { get; private set; }
        public bool bCollected { get; private set; }

        /// <summary>
        /// A locked reward's background uses m_fRewardLockedBgAlpha (default 0.5). The pending
        /// marker is visible only when the reward is unlocked but not yet collected. Alpha is set
        /// on the canvas renderer, not on the image color.
        /// </summary>
        public void SetRewardState(bool _bUnlocked, bool _bCollected)
        {
            bUnlocked  = _bUnlocked;
            bCollected = _bCollected;

            m_imgBackground.canvasRenderer.SetAlpha(_bUnlocked ? 1f : m_fRewardLockedBgAlpha);
            m_imgPendingReward.canvasRenderer.SetAlpha(_bUnlocked && !_bCollected ? 1f : 0f);
        }
    }
}
