/*
 * Fills a tooltip's two text labels with a modifier name and description; SetData overwrites both
 * each call and keeps no other state.
 */
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    public class DungeonModifierTooltip : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_txtName;
        [SerializeField]
        private TextMeshProUGUI m_txtDescription;

        public void SetData(string _strName, string _strDescription)
        {
            m_txtName.text = _strName;
            m_txtDescription.text = _strDescription;
        }
    }
}
