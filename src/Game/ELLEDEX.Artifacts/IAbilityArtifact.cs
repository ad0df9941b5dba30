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

        string strGetName();

        string strGetDescription();
    }
}
