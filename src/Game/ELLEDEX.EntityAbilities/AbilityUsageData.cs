using ELLEDEX.AbilityArea;
using ELLEDEX.EntityAbilities.Spells;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// One use of an ability: the ability, the preset slot it is cast from, and the spell's area and targeting.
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

        public AbilityAreaData AreaData
        {
            get { return ((SpellAbility)Ability).AreaData; }
        }

        public AbilityTargetingData TargetingData
        {
            get { return ((SpellAbility)Ability).TargetingData; }
        }

        public AbilityUsageData(SpellSelectionPreset.SpellSlot _eSlotType, IAbilityGetter _ability)
        {
            eSlotType = _eSlotType;
            Ability = _ability;
        }
    }
}
