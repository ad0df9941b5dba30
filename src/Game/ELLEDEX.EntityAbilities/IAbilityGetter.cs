using UnityEngine;

namespace ELLEDEX.EntityAbilities
{
    /// <summary>
    /// The kind of an ability: a spell of a preset's action slots, an extra spell, or a consumable.
    /// </summary>
    public enum AbilityType
    {
        ActionSpell,
        ExtraSpell,
        Consumable
    }

    /// <summary>
    /// An ability as the UI shows it: its guid, kind, name, description and icon.
    /// </summary>
    public interface IAbilityGetter
    {
        string strGuid { get; }

        AbilityType eAbilityType { get; }

        /// <summary>
        /// Whether the ability can be used now.
        /// </summary>
        bool bIsAbilityUsable { get; }

        string strGetName();

        string strGetDescription();

        Sprite GetIcon();
    }
}
