/*
 * One cell of the collection grid: it shows an item icon with a tint and a collected marker. It
 * turns pointer enter and exit on its Selectable into one static event that carries the cell and
 * whether the pointer entered, so a single listener can track hover for every cell.
 */
using UnityEngine;
using UnityEngine.UI;
using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

namespace ELLEDEX.UI.Ingame.CollectionApp {
    public class CollectionItemDisplay : MonoBehaviour
    {
        internal delegate void CollectionItemPointerEvent(CollectionItemDisplay _collectionItemDisplay, bool _bPointerEntered);

        internal static event CollectionItemPointerEvent OnCollectionItemPointerChanged;


        [SerializeField] private Selectable m_selectable = null;
        [SerializeField] private Image m_imgItemIcon = null;
        [SerializeField] private Image m_imgCollectedIcon = null;


        internal int iIndex { get; set; }


        private void Awake()
        {
            m_selectable.OnPointerEntered += OnPointerEnteredSelectable;
            m_selectable.OnPointerExited += OnPointerExitedSelectable;
        }

        internal void SetItemData(Sprite _itemIcon, Color _iconColor, bool _bCollected)
        {
            m_imgItemIcon.sprite = _itemIcon;
            m_imgItemIcon.color = _iconColor;

            // Only the marker's renderer alpha changes, so the object stays active; 1 shows the
            // marker and 0 hides it.
            m_imgCollectedIcon.canvasRenderer.SetAlpha(_bCollected ? 1f : 0f);
        }

        private void OnPointerEnteredSelectable()
        {
            OnCollectionItemPointerChanged?.Invoke(this, true);
        }

        private void OnPointerExitedSelectable()
        {
            OnCollectionItemPointerChanged?.Invoke(this, false);
        }
    }
}
