/*
 * Forwards a pause-menu toggle's value to the static indicator callback on UITargetIndicator, with
 * the toggle reset to off on Awake.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ELLEDEX.UI.Ingame.PauseMenu
{
    public class TargetingIndicatorToggle : MonoBehaviour
    {
        [SerializeField]
        Toggle m_hideTargetingIndicatorToggle = null;

        private void Awake()
        {
            // The toggle is set to off before the listener is added, so this reset does not fire
            // the callback.
            m_hideTargetingIndicatorToggle.isOn = false;
            m_hideTargetingIndicatorToggle.onValueChanged.AddListener(OnHideIndicatorToggleChanged);
        }

        private void OnHideIndicatorToggleChanged(bool _bValue)
        {
            UITargetIndicator.s_OnIndicatorToggle?.Invoke(_bValue);
        }
    }
}
