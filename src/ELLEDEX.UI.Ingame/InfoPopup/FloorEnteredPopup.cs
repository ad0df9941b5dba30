/*
 * Shows the name of the dungeon floor the player just entered. Only events that carry a floor name
 * and have the show flag set are used: they write the name straight into the text and notify the
 * popup system. There is no queue of its own, so a second event overwrites the text of a popup not
 * yet shown.
 */
#nullable enable
using LB_Utility.Unity.EventManager;
using ELLEDEX.DungeonSystem;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.InfoPopup {
    public class FloorEnteredPopup : InfoPopUpBase {
        [SerializeField] private TextMeshProUGUI m_txtFloorName = null!;

        public override PopUpPriority ePopupPriority => PopUpPriority.DungeonEntered;

        protected override void Start() {
            UnityEventManager<DungeonEvent>.Instance.AddListener<DungeonFloorEnteredEvent>(OnDungeonFloorEntered);
        }

        private void OnDestroy() {
            UnityEventManager<DungeonEvent>.Instance?.RemoveListener<DungeonFloorEnteredEvent>(OnDungeonFloorEntered);
        }

        private void OnDungeonFloorEntered(DungeonFloorEnteredEvent _event) {
            if (string.IsNullOrEmpty(_event.m_strEnteredFloor) || !_event.m_bShowFloorEnteredPopup) {
                return;
            }
            SetFloorPopUpInfo(_event);
            OnPopUpQueueChanged?.Invoke(this);
        }

        private void SetFloorPopUpInfo(DungeonFloorEnteredEvent _event) {
            m_txtFloorName.text = _event.m_strEnteredFloor;
        }
    }
}
