/*
 * An award reward that, when UnlockReward is called, unlocks the customization piece variant set
 * in the inspector through ProgressionSaveData.bUnlockCustomizationPiece; the call's bool result
 * is not used.
 */
using ELLEDEX.CharacterCreation.Items;
using ELLEDEX.PlayerProgression;
using UnityEngine;

namespace ELLEDEX.Achievements
{
    /// <summary>
    /// An award's reward that unlocks a customization piece.
    /// </summary>
    public class CustomizationPieceAchievementReward_SO : AchievementRewardBase_SO
    {
        [SerializeField]
        private CharacterCustomizationItemVariant_SO m_customizationPieceSO = null;

        public override void UnlockReward()
        {
            ProgressionSaveData.bUnlockCustomizationPiece(m_customizationPieceSO);
        }
    }
}
