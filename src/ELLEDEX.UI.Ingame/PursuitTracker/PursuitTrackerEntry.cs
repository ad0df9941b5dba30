/*
 * Drives one on-screen pursuit tracker entry: it copies the pursuit's name, colours and icons into
 * its text, images and circles, and draws the level and progress arc. InitializePursuitData must
 * run first, since UpdateLevelProgress reads the RuntimePursuitData it stores. All entries share
 * one static hovered-entry slot, so at most one pursuit tooltip is open. Pointer enter and exit
 * events from the Selectable are subscribed only while the entry is enabled, and move the tooltip
 * through SetPointerOverEntry.
 */
namespace ELLEDEX.UI.Ingame.PursuitTracker
{
    using LB_Utility.Unity.ScriptableObjectVariables;
    using ELLEDEX.StatTrackingSystem.EventListener;
    using ELLEDEX.UI.Ingame.SmartTooltips;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Selectable = ELLEDEX.UI.Core.CustomControls.Selectable;

    public class PursuitTrackerEntry : MonoBehaviour
    {
        #region Variables

        [SerializeField] protected TextMeshProUGUI m_txtName = null;
        [SerializeField] protected TextMeshProUGUI m_txtLevel = null;
        [SerializeField] protected Image m_imgIconInProgress = null;
        [SerializeField] protected Image m_imgIconCompleted = null;
        [SerializeField] protected Image m_imgAnimated = null;
        [SerializeField] protected UnityEngine.UI.Extensions.UICircle m_backgroundCircle = null;
        [SerializeField] protected UnityEngine.UI.Extensions.UICircle m_borderCircle = null;
        [SerializeField] protected UnityEngine.UI.Extensions.UICircle m_progressCircle = null;
        [SerializeField] private Selectable m_selectable = null;

        [SerializeField] protected FloatReference m_progressBackgroundAlpha = null;

        /// <summary>
        /// Static, so it is shared by every entry, and it holds the one entry whose tooltip is
        /// showing; null means no pursuit tooltip is open.
        /// </summary>
        private static PursuitTrackerEntry s_pointerOverEntry;

        #endregion

        internal RuntimePursuitData RuntimePursuitData { get; private set; }
        internal bool bUnlockedEverything { get; private set; }

        #region Event Handlers

        private void OnEnable()
        {
            m_selectable.OnPointerEntered += OnPointerEntered;
            m_selectable.OnPointerExited += OnPointerExited;
        }

        private void OnDisable()
        {
            m_selectable.OnPointerEntered -= OnPointerEntered;
            m_selectable.OnPointerExited -= OnPointerExited;
            // A disabled entry gets no pointer-exit event, so it clears itself here; otherwise its
            // tooltip would stay open.
            if (s_pointerOverEntry == this)
            {
                ClearPointerOverEntry();
            }
        }
        #endregion

        internal void InitializePursuitData(RuntimePursuitData _pursuitData)
        {
            RuntimePursuitData = _pursuitData;

            m_txtName.text = RuntimePursuitData.PursuitSO.strGetName();

            m_imgAnimated.color = _pursuitData.PursuitSO.UiProgressBarColor;

            Color backgroundColor = _pursuitData.PursuitSO.TooltipColor;
            // The tooltip colour is reused with the configured alpha, so the background circle is
            // a see-through tint of the border colour.
            backgroundColor.a = m_progressBackgroundAlpha;
            m_backgroundCircle.color = backgroundColor;

            m_imgIconInProgress.sprite = _pursuitData.PursuitSO.InProgressIcon;
            m_imgIconCompleted.sprite = _pursuitData.PursuitSO.CompletedIcon;
            m_imgIconInProgress.color = _pursuitData.PursuitSO.TooltipColor;
            m_borderCircle.color = _pursuitData.PursuitSO.TooltipColor;
            UpdateLevelProgress();
        }

        internal void UpdateLevelProgress()
        {
            // True once unlocked pieces reach the total, e.g. 5 of 5 or 6 of 5; a pursuit with a
            // total of 0 also counts as fully unlocked.
            bUnlockedEverything = RuntimePursuitData.iUnlockedAssociatedCustomizationPieces >= RuntimePursuitData.iTotalAssociatedCustomizationPieces;

            // The icons are swapped by setting the renderer alpha to 0 or 1, which leaves the
            // objects active: the border and in-progress icon show until all is unlocked, then
            // only the completed icon.
            m_borderCircle.canvasRenderer.SetAlpha(bUnlockedEverything ? 0 : 1);
            m_imgIconInProgress.canvasRenderer.SetAlpha(bUnlockedEverything ? 0 : 1);
            m_imgIconCompleted.canvasRenderer.SetAlpha(bUnlockedEverything ? 1 : 0);
           
            m_progressCircle.SetArc(RuntimePursuitData.fGetLevelProgress());

            m_txtLevel.text = RuntimePursuitData.iPursuitLevel.ToString();
        }

        private void OnPointerEntered()
        {
            SetPointerOverEntry(this);
        }

        private void OnPointerExited()
        {
            // An exit can arrive after another entry's enter has already taken the slot, so only
            // the current owner clears it and the newer tooltip stays.
            if (s_pointerOverEntry == this)
            {
                ClearPointerOverEntry();
            }
        }

        internal static void ClearPointerOverEntry()
        {
            SetPointerOverEntry(null);
        }

        /// <summary>
        /// Hides the old tooltip before the slot changes, then opens the pursuit tooltip for the
        /// new entry; passing null only hides.
        /// </summary>
        private static void SetPointerOverEntry(PursuitTrackerEntry _pointerOverEntry)
        {
            if (s_pointerOverEntry != null)
            {
                SmartTooltipUI.Instance.Hide();
            }

            s_pointerOverEntry = _pointerOverEntry;

            if (s_pointerOverEntry != null)
            {
                SmartTooltipUI.Instance.ShowGameplayPursuitTooltip(s_pointerOverEntry.RuntimePursuitData);
            }
        }
    }
}
