/*
 * Shows an artifact's name and description by copying both strings from the given artifact into
 * two text fields each time SetData is called.
 */
using ELLEDEX.Artifacts;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class ArtifactTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtArtifactName = null;
        [SerializeField] private TextMeshProUGUI m_txtArtifactDescription = null;

        internal void SetData(IAbilityArtifact _IArtifact)
        {
            m_txtArtifactName.text = _IArtifact.strGetName();
            m_txtArtifactDescription.text = _IArtifact.strGetDescription();
        }
    }
}
