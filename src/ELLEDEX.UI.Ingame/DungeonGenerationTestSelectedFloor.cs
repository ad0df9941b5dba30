/*
 * Displays the description of one chosen floor, set once through Initialize.
 */
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    public class DungeonGenerationTestSelectedFloor : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtSelectedFloorDescription;

        public void Initialize(string _strSelectedFloor)
        {
            m_txtSelectedFloorDescription.text = _strSelectedFloor;
        }
    }
}
