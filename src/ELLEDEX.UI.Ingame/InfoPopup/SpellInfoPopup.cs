using System.Collections.Generic;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityAbilities;
using ELLEDEX.GameConstants;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.InfoPopup
{
    /// <summary>
    /// Information popup to check IAbilityGetter info
    /// </summary>
    public class SpellInfoPopup : Ingame.InfoPopup.InfoPopUpBase
    {
        /// <summary>
        /// Popup for newly unlocked abilities. Abilities wait in a FIFO queue and are shown one per
        /// TrySetActive call.
        /// </summary>
        [SerializeField]
        private Image m_imgIcon = null;
        [SerializeField]
        private TextMeshProUGUI m_txtName = null;
        [SerializeField]
        private TextMeshProUGUI m_txtType = null;
        [SerializeField]
        private TextMeshProUGUI m_txtDescription = null;

        public override InfoPopUpBase.PopUpPriority ePopupPriority { get { return InfoPopUpBase.PopUpPriority.Spell; } }

        private Queue<IAbilityGetter> m_queueAbilities = new Queue<IAbilityGetter>();

        protected override void Start()
        {
            PlayerEntityController.AbilityUnlockedEvent += OnSpellUnlocked;
        }

        private void OnDestroy()
        {
            PlayerEntityController.AbilityUnlockedEvent -= OnSpellUnlocked;
        }

        /// <summary>
        /// Unlocks raised with _bShowInfoPopup false are dropped and never reach the queue.
        /// </summary>
        private void OnSpellUnlocked(IAbilityGetter _IAbilityGetter, bool _bShowInfoPopup)
        {
            if (!_bShowInfoPopup) { return; }

            // Do not add the IAbilityGetter to the Queue if it has no name and is thus assumed to not be viewable (and should not always be shown)
            if (string.IsNullOrEmpty(_IAbilityGetter.strGetName())) { return; }

            m_queueAbilities.Enqueue(_IAbilityGetter);

            // Raised once per queued ability so listeners can re-check which popup should be
            // shown.
            OnPopUpQueueChanged?.Invoke(this);
        }

        /// <summary>
        /// Each successful call consumes one queued ability. With an empty queue the base
        /// activation is not reached.
        /// </summary>
        internal override void TrySetActive()
        {
            if (m_queueAbilities.Count == 0) { return; }

            // Will only be call when the Queue's Count is > 0, so no check needed here
            SetPopUpInfo(m_queueAbilities.Dequeue());

            base.TrySetActive();
        }

        private void SetPopUpInfo(IAbilityGetter _iAbilityGetter)
        {
            m_imgIcon.sprite = _iAbilityGetter.GetIcon();
            m_txtName.text = _iAbilityGetter.strGetName();
            m_txtType.text = GameConstants.GameConstants.Instance.AbilityConstants.strTypeName(_iAbilityGetter.eAbilityType);
            m_txtDescription.text = _iAbilityGetter.strGetDescription();
        }

        /// <summary>
        /// Skipping drops every pending ability, not only the one on screen.
        /// </summary>
        internal override void OnPopupOfTypeSkipped()
        {
            m_queueAbilities.Clear();
        }
    }
}
