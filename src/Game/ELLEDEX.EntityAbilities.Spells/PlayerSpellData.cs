using System.Collections.Generic;
using ELLEDEX.Consumables;
using ELLEDEX.Entities;
using ELLEDEX.EntityAbilities;
using LB_Utility.Maths;
using LB_Utility.Unity.EventManager;
using UnityEngine;

namespace ELLEDEX.EntityAbilities.Spells
{
    /// <summary>
    /// The spells of one player: the presets of action spells, the list of extra spells with the active one, and the
    /// held consumable, which the presets' slots hold too. A learned spell is sent as PlayerUnlockedSpellEvent, a
    /// switch of the active extra spell as PlayerActiveWildcardSpellChangedEvent.
    /// </summary>
    public class PlayerSpellData
    {
        /// <summary>
        /// Two presets; m_iActiveSpellPreset must stay 0 or 1, since m_playerSpellPreset indexes
        /// this array unchecked.
        /// </summary>
        public SpellSelectionPreset[] m_arPresets = { new SpellSelectionPreset(), new SpellSelectionPreset() };
        public int m_iActiveSpellPreset = 0;

        /// <summary>
        /// The preset of a transformation, which replaces the player's own while it lasts; null while the player is
        /// not transformed.
        /// </summary>
        public SpellSelectionPreset m_overrideSpellPreset = null;

        public List<ExtraSpellData> m_extraSpellList = new List<ExtraSpellData>();

        /// <summary>
        /// The extra spells that are not ignored, in the order of m_extraSpellList.
        /// </summary>
        public List<ExtraSpellData> m_unignoredExtraSpellList = new List<ExtraSpellData>();

        /// <summary>
        /// The index in m_unignoredExtraSpellList of the extra spell in the presets' extra spell slot.
        /// </summary>
        public int m_iActiveExtraSpell = 0;

        public PlayerConsumableData m_consumableData = new PlayerConsumableData();

        private readonly int m_iPlayerId;

        public PlayerSpellData(int _iPlayerId)
        {
            m_iPlayerId = _iPlayerId;
        }

        /// <summary>
        /// The player's own preset in use.
        /// </summary>
        public SpellSelectionPreset m_playerSpellPreset
        {
            get { return m_arPresets[m_iActiveSpellPreset]; }
        }

        public bool bTransformed
        {
            get { return m_overrideSpellPreset != null; }
        }

        /// <summary>
        /// A learned spell goes into the first empty action slot of the active preset, otherwise to the end of the extra spells.
        /// </summary>
        public void AddSpell(IAbilityGetter _spell)
        {
            // Only an index of 0 or more counts as a free action slot.
            int iEmptySlot = m_playerSpellPreset.iGetFirstEmptySlot();
            if (iEmptySlot >= 0)
            {
                m_playerSpellPreset.SetSpell(iEmptySlot, _spell);
            }
            else
            {
                m_extraSpellList.Add(new ExtraSpellData(_spell));
                UpdateUnignoredExtraSpellListAfterChange();
            }
            // The event fires for either destination. The PlayerEntityEvent manager must exist,
            // because Instance is used without a null check.
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerUnlockedSpellEvent
            {
                m_iRePlayer = m_iPlayerId,
                m_arSpellPresets = m_arPresets,
                m_spellData = this
            });
        }

        /// <summary>
        /// Lists the extra spells that are not ignored anew; the presets' extra spell slot holds the active one.
        /// </summary>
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
            // Keeps the active index inside the rebuilt list, e.g. 4 with three unignored spells
            // becomes 2. With none it stays 0.
            m_iActiveExtraSpell = Mathf.Clamp(m_iActiveExtraSpell, 0, Mathf.Max(0, m_unignoredExtraSpellList.Count - 1));
            // With no unignored extra spell, null empties every preset's extra spell slot.
            IAbilityGetter activeExtraSpell = m_unignoredExtraSpellList.Count > 0 ? m_unignoredExtraSpellList[m_iActiveExtraSpell].m_spell : null;
            // Every preset in m_arPresets gets the slot, the inactive one too.
            // m_overrideSpellPreset is not in the array, so its slot is left as it was.
            foreach (SpellSelectionPreset preset in m_arPresets)
            {
                preset.SetSpell((int)SpellSelectionPreset.SpellSlot.ExtraSpell, activeExtraSpell);
            }
        }

        /// <summary>
        /// The next (_iDirection 1) or previous (-1) extra spell that is not ignored becomes the active one, going
        /// round at the ends; with fewer than two there is nothing to switch.
        /// </summary>
        public void SwitchActiveExtraSpell(int _iDirection)
        {
            // With fewer than two spells nothing switches and no event is sent.
            if (m_unignoredExtraSpellList.Count < 2)
            {
                return;
            }
            m_iActiveExtraSpell.ModifyZeroBasedIndex(_iDirection, m_unignoredExtraSpellList.Count);
            // The rebuild also writes the new active spell into the presets' slots.
            UpdateUnignoredExtraSpellListAfterChange();
            UnityEventManager<PlayerEntityEvent>.Instance.TriggerEvent(new PlayerActiveWildcardSpellChangedEvent
            {
                m_iRePlayer = m_iPlayerId,
                m_spellData = this,
                m_iScrollDirection = _iDirection
            });
        }

        /// <summary>
        /// The player holds a copy of _consumable (null: none), whose usable state is the player's own; every preset's
        /// consumable slot holds it.
        /// </summary>
        public void SetConsumable(Consumable _consumable)
        {
            // Each call makes a new copy, so its usable state starts again from the given
            // consumable.
            m_consumableData.m_consumableInstance = _consumable == null ? null : Object.Instantiate(_consumable);
            foreach (SpellSelectionPreset preset in m_arPresets)
            {
                preset.SetSpell((int)SpellSelectionPreset.SpellSlot.Consumable, m_consumableData.m_consumableInstance);
            }
        }

        /// <summary>
        /// The spell of the active preset's action slot and the extra spell at the index change places.
        /// </summary>
        public void SwapActionAndExtraSpell(int _iActionSlot, int _iExtraSpellIndex)
        {
            SpellSelectionPreset activePreset = m_playerSpellPreset;
            // _iExtraSpellIndex indexes m_extraSpellList, ignored spells included, not
            // m_unignoredExtraSpellList.
            ExtraSpellData extraSpell = m_extraSpellList[_iExtraSpellIndex];
            IAbilityGetter actionSpell = activePreset.GetSpell(_iActionSlot);
            // Only the active preset changes. An empty action slot moves null into the extra
            // spell.
            activePreset.SetSpell(_iActionSlot, extraSpell.m_spell);
            extraSpell.m_spell = actionSpell;
            UpdateUnignoredExtraSpellListAfterChange();
        }

        public void SwapExtraSpells(int _iIndexA, int _iIndexB)
        {
            // Indices point into m_extraSpellList. m_iActiveExtraSpell does not move, so the
            // active spell becomes whichever one now sits at that index.
            ExtraSpellData extraSpellA = m_extraSpellList[_iIndexA];
            m_extraSpellList[_iIndexA] = m_extraSpellList[_iIndexB];
            m_extraSpellList[_iIndexB] = extraSpellA;
            UpdateUnignoredExtraSpellListAfterChange();
        }
    }
}
