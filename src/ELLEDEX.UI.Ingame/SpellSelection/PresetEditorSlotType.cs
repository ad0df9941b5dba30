/*
 * Kinds of slot in the spell preset editor, fixed at values 0 to 3.
 */
using UnityEngine;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public enum PresetEditorSlotType
    {
        Spell1 = 0,
        Spell2 = 1,
        ExtraSpell = 2,
        Consumable = 3
    }
}
