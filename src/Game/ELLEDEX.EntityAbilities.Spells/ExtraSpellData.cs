using ELLEDEX.EntityAbilities;

namespace ELLEDEX.EntityAbilities.Spells
{
    /// <summary>
    /// A spell of the player's extra spell list; an ignored one is skipped when the player cycles extra spells.
    /// </summary>
    public class ExtraSpellData
    {
        public IAbilityGetter m_spell;
        public bool m_bIsIgnored;

        public ExtraSpellData(IAbilityGetter _spell)
        {
            m_spell = _spell;
        }
    }
}
