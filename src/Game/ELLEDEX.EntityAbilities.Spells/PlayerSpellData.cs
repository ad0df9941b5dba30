using System.Collections.Generic;
using ELLEDEX.Consumables;
using ELLEDEX.EntityAbilities;

namespace ELLEDEX.EntityAbilities.Spells
{
    /// <summary>
    /// The spells of one player: the presets of action spells, the list of extra spells and the held consumable.
    /// </summary>
    public class PlayerSpellData
    {
        public SpellSelectionPreset[] m_arPresets = { new SpellSelectionPreset(), new SpellSelectionPreset() };
        public int m_iActiveSpellPreset = 0;

        public List<ExtraSpellData> m_extraSpellList = new List<ExtraSpellData>();

        /// <summary>
        /// The extra spells that are not ignored, in the order of m_extraSpellList.
        /// </summary>
        public List<ExtraSpellData> m_unignoredExtraSpellList = new List<ExtraSpellData>();

        public PlayerConsumableData m_consumableData = new PlayerConsumableData();

        /// <summary>
        /// A learned spell goes into the first empty action slot of the active preset, otherwise to the end of the extra spells.
        /// </summary>
        public void AddSpell(IAbilityGetter _spell)
        {
            SpellSelectionPreset activePreset = m_arPresets[m_iActiveSpellPreset];
            int iEmptySlot = activePreset.iGetFirstEmptySlot();
            if (iEmptySlot >= 0)
            {
                activePreset.SetSpell(iEmptySlot, _spell);
                return;
            }
            m_extraSpellList.Add(new ExtraSpellData(_spell));
            UpdateUnignoredExtraSpellListAfterChange();
        }

        public void UpdateUnignoredExtraSpellListAfterChange()
        {
            m_unignoredExtraSpellList.Clear();
            foreach (ExtraSpellData extraSpell in m_extraSpellList)
            {
                if (!extraSpell.m_bIsIgnored)
                {
                    m_unignoredExtraSpellList.Add(extraSpell);
                }
            }
        }

        /// <summary>
        /// The spell of the active preset's action slot and the extra spell at the index change places.
        /// </summary>
        public void SwapActionAndExtraSpell(int _iActionSlot, int _iExtraSpellIndex)
        {
            SpellSelectionPreset activePreset = m_arPresets[m_iActiveSpellPreset];
            ExtraSpellData extraSpell = m_extraSpellList[_iExtraSpellIndex];
            IAbilityGetter actionSpell = activePreset.GetSpell(_iActionSlot);
            activePreset.SetSpell(_iActionSlot, extraSpell.m_spell);
            extraSpell.m_spell = actionSpell;
            UpdateUnignoredExtraSpellListAfterChange();
        }

        public void SwapExtraSpells(int _iIndexA, int _iIndexB)
        {
            ExtraSpellData extraSpellA = m_extraSpellList[_iIndexA];
            m_extraSpellList[_iIndexA] = m_extraSpellList[_iIndexB];
            m_extraSpellList[_iIndexB] = extraSpellA;
            UpdateUnignoredExtraSpellListAfterChange();
        }
    }
}
