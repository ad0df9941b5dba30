/*
 * One floor row in a selection list: Initialize sets its description, and AddFloor or RemoveFloor
 * raise OnFloorSelectionChanged with this row and true for add or false for remove, leaving the
 * list change to the subscriber.
 */
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    public class DungeonGenerationTestFloorSelection : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtFloorDescription;

        public event System.Action<DungeonGenerationTestFloorSelection, bool> OnFloorSelectionChanged;

        public void AddFloor()
        {
            OnFloorSelectionChanged?.Invoke(this, true);
        }

        public void RemoveFloor()
        {
            OnFloorSelectionChanged?.Invoke(this, false);
        }

        internal void Initialize(string _strFloorDescription)
        {
            m_txtFloorDescription.text = _strFloorDescription;
        }
    }
}
