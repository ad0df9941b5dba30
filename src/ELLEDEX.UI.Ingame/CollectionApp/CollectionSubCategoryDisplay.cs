/*
 * A sub-category entry with a toggle, a title and two progress bars, one for discovery and one for
 * collection. EnableLoadingVisuals shows a loading state and blocks input until SetSubCategoryData
 * fills in the data and accepts input again. Toggle value changes go out through a static delegate
 * together with this entry's iIndex, and pointer hover goes out through a static event that
 * carries the entry itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.CollectionApp {
    public class CollectionSubCategoryDisplay : MonoBehaviour
    {
        internal delegate void SubCategoryToggleValueChangedEvent(bool _bValue, int _iIndex);
        internal delegate void CollectionSubCategoryPointerEvent(CollectionSubCategoryDisplay _collectionSubCategoryDisplay, bool _bPointerEntered);

        /// <summary>
        /// Listeners tell entries apart by the iIndex passed along, so it needs to be set before
        /// the toggles are used.
        /// </summary>
        internal static SubCategoryToggleValueChangedEvent OnSubCategoryToggleValueChanged;
        internal static event CollectionSubCategoryPointerEvent OnCollectionSubCategoryPointerChanged;

        [SerializeField] private Toggle m_toggle = null;
        [SerializeField] private CanvasGroup m_canvasGroupAll = null;
        [SerializeField] private CanvasGroup m_canvasGroupSubCategory = null;
        [SerializeField] private GameObject m_goLoadingParent = null;
        [SerializeField] private Image m_imgDiscoveredProgress = null;
        [SerializeField] private Image m_imgCollectedProgress = null;
        [SerializeField] private TextMeshProUGUI m_txtTitle = null;

        internal Toggle         Toggle => m_toggle;      
        internal int            iIndex { get; set; }


        private void Awake()
        {
            m_toggle.OnPointerEntered += OnPointerEnteredToggle;
            m_toggle.OnPointerExited += OnPointerExitedToggle;
            m_toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        internal void EnableLoadingVisuals()
        {
            // While loading, the whole entry stays visible but ignores raycasts, and the loading
            // object replaces the sub-category content.
            m_canvasGroupAll.blocksRaycasts = false;
            m_canvasGroupAll.alpha = 1f;
            m_canvasGroupSubCategory.alpha = 0f;
            m_goLoadingParent.SetActive(true);
        }

        internal void SetSubCategoryData(string _strName, float _fAlpha, float _fDiscoveryProgress, float _fCollectionProgress, Color _discoveryColor, Color _collectionColor)
        {
            m_goLoadingParent.SetActive(false);
            m_txtTitle.text = _strName;

            m_canvasGroupAll.alpha = _fAlpha;

            SetProgress(_fDiscoveryProgress, _fCollectionProgress);

            m_imgDiscoveredProgress.color = _discoveryColor;
            m_imgCollectedProgress.color = _collectionColor;

            // Undoes the loading state: the sub-category content is visible again and raycasts are
            // accepted.
            m_canvasGroupSubCategory.alpha = 1f;
            m_canvasGroupAll.blocksRaycasts = true;
            m_canvasGroupAll.alpha = _fAlpha;
        }

        private void SetProgress(float _fDiscoveryProgress, float _fCollectionProgress)
        {
            // Each bar's right anchor moves to the given fraction of its parent's width while the
            // vertical anchor stays as it is, so 0.4 puts it at 40 percent.
            m_imgDiscoveredProgress.rectTransform.anchorMax = new Vector2(_fDiscoveryProgress, m_imgDiscoveredProgress.rectTransform.anchorMax.y);
            m_imgCollectedProgress.rectTransform.anchorMax = new Vector2(_fCollectionProgress, m_imgCollectedProgress.rectTransform.anchorMax.y);
        }

        private void OnPointerEnteredToggle()
        {
            OnCollectionSubCategoryPointerChanged?.Invoke(this, true);
        }

        private void OnPointerExitedToggle()
        {
            OnCollectionSubCategoryPointerChanged?.Invoke(this, false);
        }

        private void OnToggleValueChanged(bool _bValue)
        {
            OnSubCategoryToggleValueChanged?.Invoke(_bValue, iIndex);
        }
    }
}
