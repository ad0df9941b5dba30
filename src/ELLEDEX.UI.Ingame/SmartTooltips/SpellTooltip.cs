/*
 * Fills a spell tooltip with the name, a "tier type" line and the description from an
 * IAbilityGetter, and tints both header backgrounds with the tooltip color for the ability's type.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using LB_Utility.Unity;

using ELLEDEX.Entities.PossessionSystem;

using ELLEDEX.Artifacts;
using ELLEDEX.GameConstants;
using ELLEDEX.Entities;
using ELLEDEX.EntityAbilities;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class SpellTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtSpellName = default;
        [SerializeField] private TextMeshProUGUI m_txtSpellTierType = default;
        [SerializeField] private TextMeshProUGUI m_txtSpellDescription = default;

        [SerializeField] private Image m_imgNameBackground = default;
        [SerializeField] private Image m_imgTierTypeBackground = default;

        internal void SetData(IAbilityGetter _ISpell)
        {
            m_txtSpellName.text = _ISpell.strGetName();

            // The tier comes from the player controller at index 0, looked up by the spell's guid,
            // so it reflects that player's tier for this ability and is not a fixed value on the
            // spell.
            EntityDataEnums.Tier tier = EntityPossessionManager.Instance.GetPlayerController(0).eGetAbilityTier(_ISpell.strGuid, _ISpell);
            // Tier name and type name are joined with a single space.
            m_txtSpellTierType.text = GameConstants.GameConstants.Instance.AbilityConstants.strTierName(tier) + " " + GameConstants.GameConstants.Instance.AbilityConstants.strTypeName(_ISpell.eAbilityType);

            m_txtSpellDescription.text = _ISpell.strGetDescription();

            Color tooltipBgColor = GameConstants.GameConstants.Instance.AbilityConstants.GetAbilityTypeTooltipColor(_ISpell.eAbilityType);
            // The chained assignment gives both backgrounds the same type color.
            m_imgNameBackground.color = m_imgTierTypeBackground.color = tooltipBgColor;
        }
    }
}
