/*
 * Fills a consumable tooltip with three strings read from the consumable: its name, its
 * sub-description shown in the type field, and its main description, all overwritten on every
 * SetData call.
 */
using ELLEDEX.Consumables;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.SmartTooltips
{
    public class ConsumableTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtName = null;
        [SerializeField] private TextMeshProUGUI m_txtType = null;
        [SerializeField] private TextMeshProUGUI m_txtDescription = null;

        internal void SetData(Consumable _consumable)
        {
            m_txtName.text = _consumable.strGetName();
            m_txtType.text = _consumable.strGetSubDescription();
            m_txtDescription.text = _consumable.strGetDescription();
        }
    }
}
