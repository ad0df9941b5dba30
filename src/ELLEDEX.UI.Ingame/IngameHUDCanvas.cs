/*
 * Holds the visibility of one HUD canvas as two sets of owner objects. The canvas shows only while
 * at least one dependency and no blocker is registered. Add and remove calls change the canvas
 * only when set membership really changed. Subclasses react through OnAwake, OnStart and
 * OnVisualStateChanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ELLEDEX.UI.Ingame
{
    [RequireComponent(typeof(Canvas))]
    public class IngameHUDCanvas : MonoBehaviour
    {
        protected bool m_bIsVisible = false;
        private HashSet<object> m_hashVisibilityBlockers = new HashSet<object>();
        private HashSet<object> m_hashVisibilityDependencies = new HashSet<object>();

        protected bool bHasVisibilityBlockers
        {
            get
            {
                return m_hashVisibilityBlockers.Count > 0;
            }
        }
        protected bool bHasVisibilityDependencies
        {
            get
            {
                return m_hashVisibilityDependencies.Count > 0;
            }
        }
        /// <summary>
        /// Example: a dependency from the HUD and no blockers means visible. A tutorial blocker,
        /// then a story blocker, hides it. Removing the tutorial blocker leaves it hidden; removing
        /// the story blocker shows it again.
        /// </summary>
        protected bool bShouldBeVisible
        {
            get
            {
                return bHasVisibilityDependencies && !bHasVisibilityBlockers;
            }
        }

        [SerializeField]
        protected Canvas m_canvas = null;

        [SerializeField]
        protected RectTransform m_rectTransform = null;
        public RectTransform RectTransform
        {
            get
            {
                return m_rectTransform;
            }
        }

        [SerializeField]
        private IngameHUDCanvasFlags m_eCanvasFlag = IngameHUDCanvasFlags.None;
        internal IngameHUDCanvasFlags eCanvasFlag
        {
            get { return m_eCanvasFlag; }
        }

        internal void OrderedAwake()
        {
            // Applies whatever the sets already hold, so with no dependency yet the canvas starts
            // hidden.
            SetVisible(bShouldBeVisible);
            OnAwake();
        }

        internal void OrderedStart()
        {
            OnStart();
        }

        protected virtual void OnAwake() { }
        protected virtual void OnStart() { }

        /// <summary>
        /// Always writes and notifies, even when the value has not changed.
        /// </summary>
        internal void SetVisible(bool _bVisible)
        {
            m_canvas.enabled = _bVisible;
            m_bIsVisible = _bVisible;
            OnVisualStateChanged();
        }

        protected virtual void OnVisualStateChanged() { }

        public void AddVisibilityBlocker(object _blocker)
        {
            // Adding the same owner twice returns false and changes nothing, so one removal by
            // that owner lifts it. Adding a blocker can only hide the canvas and removing one can
            // only show it; dependencies work the other way round.
            if (m_hashVisibilityBlockers.Add(_blocker))
            {
                if (!bShouldBeVisible)
                {
                    SetVisible(false);
                }
            }
        }

        public void RemoveVisibilityBlocker(object _blocker)
        {
            if (m_hashVisibilityBlockers.Remove(_blocker))
            {
                if (bShouldBeVisible)
                {
                    SetVisible(true);
                }
            }
        }

        public void AddVisibilityDependency(object _dependency)
        {
            if (m_hashVisibilityDependencies.Add(_dependency))
            {
                if (bShouldBeVisible)
                {
                    SetVisible(true);
                }
            }
        }

        public void RemoveVisibilityDependency(object _dependency)
        {
            if (m_hashVisibilityDependencies.Remove(_dependency))
            {
                if (!bShouldBeVisible)
                {
                    SetVisible(false);
                }
            }
        }
    }
}
