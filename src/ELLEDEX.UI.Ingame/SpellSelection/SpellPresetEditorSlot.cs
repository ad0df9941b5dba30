/*
 * Spell preset editor slot that adds a slot type, a slot index, a background sprite, an
 * artifact-count indicator and drag-and-drop support to the base spell slot. The Set*SpellData
 * methods assign the spell, look up how many of the player's artifacts relate to it and set the
 * icon alpha. That alpha is stored so it can be restored after a drag changes it.
 */
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityAbilities;
using ELLEDEX.EntityAbilities.Spells;
using ELLEDEX.UI.Core.DragDrop;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.SpellSelection
{
    public class SpellPresetEditorSlot : SpellPresetSlot, IDragDropObject
    {
        #region Fields & Properties
        [SerializeField]
        internal PresetEditorSlotType m_eSlotType;

        [SerializeField]
        private Image m_imgBackground;

        [SerializeField]
        private SpellSlotArtifactIndicator m_artifactIndicator;

        [SerializeField]
        internal int m_iSlotIndex;

        /// <summary>
        /// Alpha from the last SetSpellData call; RevertIconAlphaToPreDragDropValue restores it.
        /// </summary>
        private float m_fPreDragDropSpellIconAlpha;

        internal bool bIsExtraSpellSlot => m_eSlotType == PresetEditorSlotType.ExtraSpell;
        internal bool bIsConsumableSlot => m_eSlotType == PresetEditorSlotType.Consumable;
        #endregion


        #region Updating the UI
        /// <summary>Extra spells are abilities of type "Extra Spell" with "Artifact Per Action" = "Total" </summary>
        internal void SetExtraSpellData(ExtraSpellData _extraSpellData, PlayerArtifactData _playerArtifactData, float _fIconAlpha)
        {
            // The artifact count comes from the player's artifact data for this spell, in the same
            // way as in SetActionSpellData.
            SetSpellData(_extraSpellData.m_spell, _playerArtifactData.iGetArtifactAmountForAbility(_extraSpellData.m_spell, false), _fIconAlpha);
        }
        internal void SetActionSpellData(IAbilityGetter _ISpell, PlayerArtifactData _playerArtifactData, float _fIconAlpha = 1f)
        {
            SetSpellData(_ISpell, _playerArtifactData.iGetArtifactAmountForAbility(_ISpell, false), _fIconAlpha);
        }
        internal void SetSpellData(IAbilityGetter _ISpell, int _iRelatedArtifacts, float _fIconAlpha = 1f)
        {
            SetSpell(_ISpell);
            SetArtifactAmount(_iRelatedArtifacts);
            SetIconAlpha(_fIconAlpha);
            // Stored after applying, so a later SetIconAlpha call during a drag does not overwrite
            // the value to revert to.
            m_fPreDragDropSpellIconAlpha = _fIconAlpha;
        }
        internal void SetArtifactAmount(int _iRelatedArtifacts)
        {
            m_artifactIndicator.SetArtifactAmount(_iRelatedArtifacts);
        }
        internal void RevertIconAlphaToPreDragDropValue()
        {
            SetIconAlpha(m_fPreDragDropSpellIconAlpha);
        }
        internal void SetIconAlpha(float _fAlpha)
        {
            // Alpha is set on the canvas renderer, which leaves the Image colour untouched.
            m_imgSpellIcon.canvasRenderer.SetAlpha(_fAlpha);
        }
        internal void SetBackground(Sprite _background)
        {
            m_imgBackground.sprite = _background;
        }
        #endregion


        #region Drag & Drop
        public GameObject GetDragDropVisualToInstantiate()
        {
            // The icon's GameObject is the object the drag visual is instantiated from.
            return m_imgSpellIcon.gameObject;
        }
        #endregion
    }
}
