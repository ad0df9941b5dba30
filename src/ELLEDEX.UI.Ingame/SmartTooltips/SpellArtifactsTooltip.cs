/*
 * Shows one page of a spell's artifact icons in a fixed set of image slots, plus a plus marker
 * when the list holds more artifacts than one page fits. SetData starts at page 0 and
 * SetPageAndUpdateList is used for paging; both end in UpdateArtifactList, which works out which
 * icons to show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Components;

using ELLEDEX.Artifacts;

using System.Collections.Generic;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class SpellArtifactsTooltip : MonoBehaviour
    {
        /// <summary>
        /// Page size; SmartTooltipUI reads it to compute its page count and slot indices.
        /// </summary>
        [SerializeField] private int m_iMaxArtifactsDisplayed = 5;

        [SerializeField] private Image p_imgArtifactIcon = default;

        [SerializeField] private UnityEngine.Localization.Components.LocalizeStringEvent m_localizeDescriptionEvent = default;

        [SerializeField] private RectTransform m_rtArtifactIconParent = default;

        /// <summary>
        /// Slot i on page p shows artifact p * m_iMaxArtifactsDisplayed + i; slots past the end of
        /// the list are deactivated.
        /// </summary>
        [SerializeField] private Image[] m_arArtifactImages = default;

        [SerializeField] private Image m_imgPlus = default;

        private int m_iCurrentArtifactPage = 0;

        internal int iMaxArtifactsDisplayed => m_iMaxArtifactsDisplayed;

        internal void SetData(List<IAbilityArtifact> _liArtifacts)
        {
            SetPageAndUpdateList(0, _liArtifacts);
        }

        internal void SetPageAndUpdateList(int _iPage, List<IAbilityArtifact> _liArtifacts)
        {
            m_iCurrentArtifactPage = _iPage;
            UpdateArtifactList(_liArtifacts);
        }

        private void UpdateArtifactList(List<IAbilityArtifact> _liArtifacts)
        {
            for (int i = 0; i < m_arArtifactImages.Length; ++i)
            {
                Image artifactImage = m_arArtifactImages[i];

                int iArtifactIndex = m_iCurrentArtifactPage * m_iMaxArtifactsDisplayed + i;

                bool bEnabled = _liArtifacts != null && _liArtifacts.Count > iArtifactIndex;

                if (bEnabled)
                {
                    artifactImage.sprite = _liArtifacts[iArtifactIndex].Icon;
                }

                artifactImage.gameObject.SetActive(bEnabled);
            }

            // Depends on the total count rather than the current page. With 7 artifacts and a page
            // size of 5, the marker shows on both pages.
            m_imgPlus.gameObject.SetActive(_liArtifacts != null && _liArtifacts.Count > m_iMaxArtifactsDisplayed);
        }
    }
}
