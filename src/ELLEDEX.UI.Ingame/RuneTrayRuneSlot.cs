/*
 * A rune tile in the rune tray that holds an icon and the character it contributes to a dungeon
 * seed. It implements IDragDropObject so the tray's drag-drop handler can ask whether a drag may
 * start from it or a drop land on it, and which visual to clone. Alpha helpers dim the icon during
 * a drag and restore it afterwards. SetRuneSlotData does nothing here; the seed slot subclass
 * overrides it to copy a rune.
 */
using ELLEDEX.UI.Core.DragDrop;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame
{
    public class RuneTrayRuneSlot : MonoBehaviour, IDragDropObject
    {
        #region Serialized fields
        [SerializeField]
        protected Image m_imgRuneIcon;

        /// <summary>
        /// '\0' marks an empty slot; RuneTraySeedSlot and RuneTrayUI test for it.
        /// </summary>
        [SerializeField]
        protected char m_traySeedChar;

        [SerializeField]
        protected bool m_bCanStartDragDrop;

        [SerializeField]
        protected bool m_bCanDropObject;
        #endregion

        #region Variables
        /// <summary>
        /// The alpha restored after a drag ends; 1 means fully opaque.
        /// </summary>
        protected float m_fPreDragDropSpellIconAlpha = 1f;

        /// <summary>
        /// Represents the character of the item that is put into this slot, e.g. "A".
        /// </summary>
        public char SeedChar => m_traySeedChar;

        public Image ImgRuneIcon => m_imgRuneIcon;
        #endregion

        #region IDragDropObject implementation
        public GameObject GetDragDropVisualToInstantiate()
        {
            // The drag visual is built from the icon object, not from the whole slot.
            return m_imgRuneIcon.gameObject;
        }

        public virtual bool bCanStartDragDrop => m_bCanStartDragDrop;

        public bool bCanDropObject => m_bCanDropObject;
        #endregion

        #region Methods
        internal void SetIconAlpha(float _fAlpha)
        {
            // CanvasRenderer alpha multiplies with the Image colour without changing Image.color,
            // so dimming and reverting leave the tint alone.
            m_imgRuneIcon.canvasRenderer.SetAlpha(_fAlpha);
        }

        internal void RevertIconAlphaToPreDragDropValue()
        {
            SetIconAlpha(m_fPreDragDropSpellIconAlpha);
        }

        internal void SetRuneIcon(Sprite _runeIcon)
        {
            m_imgRuneIcon.sprite = _runeIcon;
        }

        /// <summary>
        /// Copies all visual data from the passed _slot. 
        /// </summary>
        internal virtual void SetRuneSlotData(RuneTrayRuneSlot _slot) { }
        #endregion
    }
}
