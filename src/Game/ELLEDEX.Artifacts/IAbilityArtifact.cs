using ELLEDEX.EntityAbilities;
using ELLEDEX.GameState;
using LB_Utility.Unity;
using UnityEngine;

namespace ELLEDEX.Artifacts
{
    /// <summary>
    /// An artifact that a player collects and that modifies one of the player's abilities.
    /// </summary>
    public interface IAbilityArtifact
    {
        string strGuid { get; }

        Sprite Icon { get; }

        /// <summary>
        /// The name, description and kind of the artifact as the UI shows them.
        /// </summary>
        UIDisplayDataContainer_SO UIDisplayDataSO { get; }

        /// <summary>
        /// The ability the artifact modifies.
        /// </summary>
        IAbilityGetter IModifyAbility { get; }

        /// <summary>
        /// The stat that counts the collected artifacts of this kind (null: none).
        /// </summary>
        GameplayStat_SO CollectedAmountStatSO { get; }

        string strGetName();

        string strGetDescription();
    }
}
