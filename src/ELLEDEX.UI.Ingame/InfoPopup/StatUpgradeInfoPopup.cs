/*
 * Shows a popup for each stat modifier the player unlocks, queueing them so several unlocks in a
 * row are shown one after another. Unlock events from the player event manager are enqueued only
 * when the modifier has a shop item name, and OnPopUpQueueChanged tells the listener that content
 * is waiting. Each TrySetActive call dequeues one modifier, fills the icon, name and description,
 * and then runs the base activation. OnPopupOfTypeSkipped drops every entry still pending.
 */
using System.Collections.Generic;
using ELLEDEX.Entities;
using ELLEDEX.Entities.PossessionSystem;
using ELLEDEX.EntityStatSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.InfoPopup
{
    public class StatUpgradeInfoPopup : Ingame.InfoPopup.InfoPopUpBase
    {
        [SerializeField]
        private Image m_imgIcon = null;
        [SerializeField]
        private TextMeshProUGUI m_txtName = null;
        [SerializeField]
        private TextMeshProUGUI m_txtDescription = null;

        /// <summary>
        /// Statmod is the last value before None, so these popups come after all other kinds in the
        /// queue order.
        /// </summary>
        public override InfoPopUpBase.PopUpPriority ePopupPriority { get { return InfoPopUpBase.PopUpPriority.Statmod; } }

        private Queue<EntityStatMod_SO> m_queueStatUpgrades = new Queue<EntityStatMod_SO>();

        protected override void Start()
        {
            // Subscribed in Start and removed in OnDestroy; the removal uses ?. so it tolerates
            // the manager instance already being gone.
            LB_Utility.Unity.EventManager.UnityEventManager<PlayerEvent>.Instance.AddListener<PlayerUnlockedStatModEvent>(OnStatModUnlocked);
        }

        private void OnDestroy()
        {
            LB_Utility.Unity.EventManager.UnityEventManager<PlayerEvent>.Instance?.RemoveListener<PlayerUnlockedStatModEvent>(OnStatModUnlocked);
        }
        
        private void OnStatModUnlocked(PlayerUnlockedStatModEvent _event) 
        {
            // Do not add to the Queue if it has no name and is thus assumed to not be viewable (and should not always be shown)
            if (string.IsNullOrEmpty(_event.m_statMod.strGetShopItemName())) { return; }

            m_queueStatUpgrades.Enqueue(_event.m_statMod);

            OnPopUpQueueChanged?.Invoke(this);
        }

        internal override void TrySetActive()
        {
            // An empty queue makes this a no-op, so the base animation, timer and canvas are left
            // untouched.
            if (m_queueStatUpgrades.Count == 0) { return; }

            // Will only be call when the Queue's Count is > 0, so no check needed here
            SetPopUpInfo(m_queueStatUpgrades.Dequeue());

            base.TrySetActive();
        }

        private void SetPopUpInfo(EntityStatMod_SO _statMod)
        {
            m_imgIcon.sprite = _statMod.GetShopItemIcon();
            m_txtName.text = _statMod.strGetShopItemName();
            m_txtDescription.text = _statMod.strGetShopItemDescription();
        }

        /// <summary>
        /// Only forwards to the base, so fading behaves as in any other popup.
        /// </summary>
        protected override void StartFadeOut(float _fStartStateTime)
        {
            base.StartFadeOut(_fStartStateTime);
        }

        internal override void OnPopupOfTypeSkipped()
        {
            m_queueStatUpgrades.Clear();
        }
    }
}
