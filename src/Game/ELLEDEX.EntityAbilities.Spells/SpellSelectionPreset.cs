using ELLEDEX.EntityAbilities;

namespace ELLEDEX.EntityAbilities.Spells
{
    /// <summary>
    /// The spells a player has put into the action slots; an empty slot holds null.
    /// </summary>
    public class SpellSelectionPreset
    {
        public const int c_iActionSpellSlots = 4;

        private readonly IAbilityGetter[] m_arActionSpells = new IAbilityGetter[c_iActionSpellSlots];

        /// <summary>
        /// The spell in the slot, null for an empty slot or one the preset does not have.
        /// </summary>
        public IAbilityGetter GetSpell(int _iSlot)
        {
            return _iSlot < m_arActionSpells.Length ? m_arActionSpells[_iSlot] : null;
        }

        public void SetSpell(int _iSlot, IAbilityGetter _spell)
        {
            m_arActionSpells[_iSlot] = _spell;
        }

        public void SwapActionSpells(int _iSlotA, int _iSlotB)
        {
            IAbilityGetter spellA = m_arActionSpells[_iSlotA];
            m_arActionSpells[_iSlotA] = m_arActionSpells[_iSlotB];
            m_arActionSpells[_iSlotB] = spellA;
        }

        /// <summary>
        /// The first empty action slot, -1 when all are taken.
        /// </summary>
        public int iGetFirstEmptySlot()
        {
            return System.Array.IndexOf(m_arActionSpells, null);
        }
    }
}
