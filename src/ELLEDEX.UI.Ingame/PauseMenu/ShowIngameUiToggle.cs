/*
 * Binds a UI toggle to a static show-ingame-UI flag. Changing the toggle pushes the value to the
 * HUD debug visuals, player ground markers, the targeting trigger, the build info display and
 * registered listeners. Because the flag is static it outlives this component, and each new toggle
 * starts from its current value.
 */
using ELLEDEX.Entities;
using ELLEDEX.UI.Core.BuildInfoDisplay;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.PauseMenu
{
    [RequireComponent(typeof(Toggle))]
    public class ShowIngameUiToggle : MonoBehaviour
    {
        public delegate void ShowIngameUiChangedEvent(bool _bShow);
        private static event ShowIngameUiChangedEvent OnShowIngameUiChanged;

        private static bool s_bShowIngameUi = true;


        [SerializeField]
        private Toggle m_toggle = null;


        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so the Toggle
        /// reference is filled automatically.
        /// </summary>
        private void Reset()
        {
            m_toggle = GetComponent<Toggle>();
        }

        private void Awake()
        {
            // The stored value is applied before the listener is added, so this sync does not
            // re-broadcast.
            m_toggle.isOn = s_bShowIngameUi;
            m_toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        private void OnToggleValueChanged(bool _bValue)
        {
            s_bShowIngameUi = _bValue;

            IngameHUD.SetDebugVisualState(_bValue);
            PlayerGroundMarker.IngameUIToggledEvent?.Invoke(_bValue);
            PlayerTargetingTrigger.OnIngameUIToggled?.Invoke(_bValue);
            BuildInfoDisplay.Instance.SetActiveExternal(_bValue);

            OnShowIngameUiChanged?.Invoke(s_bShowIngameUi);
        }

        public static void AddListener(ShowIngameUiChangedEvent _delegate)
        {
            OnShowIngameUiChanged += _delegate;
            // A new listener is invoked at once with the current value, so it starts in step
            // without querying the flag.
            _delegate.Invoke(s_bShowIngameUi);
        }

        public static void RemoveListener(ShowIngameUiChangedEvent _delegate)
        {
            OnShowIngameUiChanged -= _delegate;
        }
    }
}
