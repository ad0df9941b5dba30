using ELLEDEX.InputUtils;
using TMPro;
using UnityEngine;

namespace ELLEDEX.UI.Core.InputHints
{
    /// <summary>
    /// Shows which input an action of the UI takes: the name of its input hint.
    /// </summary>
    public class UIInputHint : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_txtAction = null;

        public void SetAction(UIInputHintDataSO _inputHintData)
        {
            m_txtAction.text = _inputHintData.name;
        }
    }
}
