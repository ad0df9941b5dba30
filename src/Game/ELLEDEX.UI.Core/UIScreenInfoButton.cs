using UnityEngine;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Core
{
    /// <summary>
    /// The info button of a screen: while the pointer is on it, its title and description are to be shown
    /// (OnShowInfo), and hidden again when the pointer leaves it (OnHideInfo).
    /// </summary>
    public class UIScreenInfoButton : MonoBehaviour
    {
        public delegate void ShowInfoEvent(string _strInfoTitle, string _strInfoDescription);
        public delegate void HideInfoEvent();

        public static event ShowInfoEvent OnShowInfo;
        public static event HideInfoEvent OnHideInfo;

        [SerializeField] private Selectable m_selectable = null;
        [SerializeField] private string m_strInfoTitle = "";
        [SerializeField] private string m_strInfoDescription = "";

        private void Awake()
        {
            m_selectable.OnPointerEntered += ShowInfo;
            m_selectable.OnPointerExited += HideInfo;
        }

        private void OnDestroy()
        {
            m_selectable.OnPointerEntered -= ShowInfo;
            m_selectable.OnPointerExited -= HideInfo;
        }

        private void ShowInfo()
        {
            OnShowInfo?.Invoke(m_strInfoTitle, m_strInfoDescription);
        }

        private void HideInfo()
        {
            OnHideInfo?.Invoke();
        }
    }
}
