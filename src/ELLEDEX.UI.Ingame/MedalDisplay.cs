/*
 * Shows one medal tier's icon on a selectable element. While the pointer is over it, a tooltip
 * shows the medal's name and description. Two helpers reset or start the attached animation and
 * set the icon's alpha.
 */
using LB_Utility.Extensions;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Ingame.SmartTooltips;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame
{
    [RequireComponent(typeof(Selectable))]
    public class MedalDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image m_imgMedalIcon = null;

        [SerializeField]
        private Selectable m_selectable = null;

        [SerializeField]
        private Animation m_animation = null;

        private MedalTierData m_medalTierData = null;
        /// <summary>
        /// Kept so SetMedalData can refresh a tooltip that is already open.
        /// </summary>
        private bool m_bPointerInside = false;

        private void Reset()
        {
            m_selectable = GetComponent<Selectable>();
        }

        private void OnDestroy()
        {
            m_selectable.OnPointerEntered -= OnPointerEntered;
            m_selectable.OnPointerExited -= OnPointerExited;
        }

        private void Awake()
        {
            m_selectable.OnPointerEntered += OnPointerEntered;
            m_selectable.OnPointerExited += OnPointerExited;
        }

        /// <summary>
        /// Reads m_medalTierData, so SetMedalData must run before the pointer can enter.
        /// </summary>
        private void OnPointerEntered()
        {
            SmartTooltipUI.Instance.ShowMedalTooltip(m_medalTierData.strGetName(), m_medalTierData.strGetDescription());
            m_bPointerInside = true;
        }

        private void OnPointerExited()
        {
            SmartTooltipUI.Instance.Hide();
            m_bPointerInside = false;
        }

        public void SetMedalData(MedalTierData _medalTierData)
        {
            m_medalTierData = _medalTierData;
            m_imgMedalIcon.sprite = _medalTierData.Icon;

            // Showing the tooltip again replaces its text with the new medal's name and
            // description, without waiting for the pointer to leave and return.
            if(m_bPointerInside)
            {
                OnPointerEntered();
            }
        }

        public void ResetAnimation()
        {
            // Alpha 0 hides the icon until PlayAnimation sets it back to 1. Rewind before Stop
            // leaves the clip at its start.
            m_imgMedalIcon.canvasRenderer.SetAlpha(0f);
            m_animation.Rewind();
            m_animation.Stop();
        }

        public void PlayAnimation()
        {
            m_imgMedalIcon.canvasRenderer.SetAlpha(1f);
            m_animation.Play();
        }
    }
}
