/*
 * One icon slot in the smartphone app grid. It holds an app type or SmartphoneApp.None, and hands
 * its icon object to the drag-drop system as the drag visual. An empty slot keeps its Image but
 * with a null sprite and zero alpha.
 */
using ELLEDEX.UI.Core.DragDrop;

using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.Smartphone
{
    public class SmartphoneAppSlot : MonoBehaviour, IDragDropObject
    {
        [SerializeField] private Image m_imgIcon = default;
        [SerializeField] private Image m_imgIconBorder = default;

        /// <summary>
        /// Set in the inspector; this class only exposes it.
        /// </summary>
        [SerializeField] private bool m_bIsFavouriteSlot = false;
        internal bool bIsFavouriteSlot => m_bIsFavouriteSlot;

        [SerializeField] internal int m_iSlotIndex = default;

        /// <summary>
        /// SmartphoneApp.None means the slot is empty; only SetData changes it.
        /// </summary>
        internal SmartphoneApp eSmartphoneApp { get; private set; } = default;

        internal void SetBorderColor(Color _borderColor) => m_imgIconBorder.color = _borderColor;

        internal void SetData(SmartphoneScreenDataSO _screenDataSO)
        {
            eSmartphoneApp = _screenDataSO != null ? _screenDataSO.eAppType : SmartphoneApp.None;
            m_imgIcon.sprite = eSmartphoneApp != SmartphoneApp.None ? _screenDataSO.Icon : null;

            // Replaces any alpha set earlier through SetIconAlpha: 1 when the slot holds an app, 0
            // when it is empty.
            RevertIconAlpha();
        }

        /// <summary>
        /// Alpha goes to the CanvasRenderer rather than Image.color, so the image's own color is
        /// left unchanged.
        /// </summary>
        internal void SetIconAlpha(float _fAlpha) => m_imgIcon.canvasRenderer.SetAlpha(_fAlpha);

        internal void RevertIconAlpha() => SetIconAlpha(eSmartphoneApp != SmartphoneApp.None ? 1f : 0f);

        #region drag drop interface implementation

        /// <summary>
        /// The drag-drop system instantiates a copy of this icon object as the visual that follows
        /// the drag.
        /// </summary>
        public GameObject GetDragDropVisualToInstantiate() => m_imgIcon.gameObject;

        #endregion
    }
}
