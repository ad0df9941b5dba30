using ELLEDEX.EntityAbilities.Spells;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// One use of an ability: the ability and the preset slot it is cast from.
    /// </summary>
    public class AbilityUsageData
    {
        public SpellSelectionPreset.SpellSlot eSlotType
        {
            get;
        }

        public IAbilityGetter Ability
        {
            get;
        }

        public AbilityUsageData(SpellSelectionPreset.SpellSlot _eSlotType, IAbilityGetter _ability)
        {
            eSlotType = _eSlotType;
            Ability = _ability;
        }
    }
}
