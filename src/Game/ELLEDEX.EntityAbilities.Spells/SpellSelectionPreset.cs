using ELLEDEX.EntityAbilities;

namespace ELLEDEX.EntityAbilities.Spells
{
    /// <summary>
    /// The spells a player has put into its slots: the action spells, the active extra spell and the consumable; an
    /// empty slot holds null.
    /// </summary>
    public class SpellSelectionPreset
    {
        public enum SpellSlot
        {
            Slot1,
            Slot2,
            ExtraSpell,
            Consumable
        }

        public const int c_iActionSpellSlots = 2;

        private readonly IAbilityGetter[] m_arSpells = new IAbilityGetter[(int)SpellSlot.Consumable + 1];

        /// <summary>
        /// The spell in the slot, null for an empty slot or one the preset does not have.
        /// </summary>
        public IAbilityGetter GetSpell(int _iSlot)
        {
            return _iSlot < m_arSpells.Length ? m_arSpells[_iSlot] : null;
        }

        public IAbilityGetter GetSpell(SpellSlot _eSlot)
        {
            return GetSpell((int)_eSlot);
        }

        public void SetSpell(int _iSlot, IAbilityGetter _spell)
        {
            m_arSpells[_iSlot] = _spell;
        }

        public void SwapActionSpells(int _iSlotA, int _iSlotB)
        {
            IAbilityGetter spellA = m_arSpells[_iSlotA];
            m_arSpells[_iSlotA] = m_arSpells[_iSlotB];
            m_arSpells[_iSlotB] = spellA;
        }

        /// <summary>
        /// The first empty action slot, -1 when all are taken.
        /// </summary>
        public int iGetFirstEmptySlot()
        {
            return System.Array.IndexOf(m_arSpells, null, 0, c_iActionSpellSlots);
        }
    }
}
