/*
 * Shows queued info popups one at a time, ordered by priority. Popups listed in m_arInfoPopups
 * raise events that feed AddToQueue, cull queued entries of their own priority, or report that
 * their display finished. LateUpdate promotes the queue head to active once RemoveFromQueue has
 * released the previous popup, then drives the active popup each frame. The static Instance, the
 * queue and the next-popup flag are the shared state. When the loading screen starts fading in,
 * the active popup is dismissed and queued popups flagged for screen transitions are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using ELLEDEX.UI.Ingame.InfoPopup;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.GameState;

namespace ELLEDEX.UI.Ingame
{
    public class InfoPopUpQueueHandler : MonoBehaviour
    {
        public static InfoPopUpQueueHandler Instance { get; private set; } = null;

        [SerializeField]
        private InfoPopUpBase[] m_arInfoPopups = null;

        /// <summary>
        /// AddToQueue keeps this list in ascending ePopupPriority order, and index 0 is shown next.
        /// The same popup object can appear more than once, with one entry per request.
        /// </summary>
        private List<InfoPopUpBase> m_liInfoPopUpBaseQueue = new List<InfoPopUpBase>();
        private InfoPopUpBase m_activeInfoPopUp = null;
        /// <summary>
        /// Set to false when a popup is activated and back to true only in RemoveFromQueue, so a
        /// second popup cannot start while one is still showing.
        /// </summary>
        private bool m_bNextPopUpAvailable = true;

        private void OnDestroy()
        {
            // Instance is cleared only if it still points here, so a newer handler that has
            // already replaced it keeps its registration.
            if (Instance == this)
            {
                Instance = null;
            }

            LoadingScreen.OnFadeStarted -= OnLoadingScreenFadeStarted;

            RemoveEventListeners();
        }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            AddEventListeners();

            LoadingScreen.OnFadeStarted += OnLoadingScreenFadeStarted;
        }

        private void OnLoadingScreenFadeStarted(LoadingScreen.LoadingScreenState _eLoadingScreenState)
        {
            // Only the fade into the loading screen skips popups; every other fade state is
            // ignored.
            if(_eLoadingScreenState != LoadingScreen.LoadingScreenState.FadingIntoLoadingScreen)
            {
                return;
            }

            SkipAllPopUps();
        }

        private void AddEventListeners()
        {
            for (int i = 0; i < m_arInfoPopups.Length; i++)
            {
                InfoPopUpBase infoPopUp = m_arInfoPopups[i];
                // Null slots in the serialized array are allowed and skipped.
                if (infoPopUp == null)
                {
                    continue;
                }

                AddEventListener(infoPopUp);
            }
        }

        private void AddEventListener(InfoPopUpBase _popUpBase)
        {
            _popUpBase.OnCullPopUpQueueOfType += OnCullPopUpQueueOfType;
            _popUpBase.OnPopUpQueueChanged += OnPopUpQueueChanged;
            _popUpBase.OnInfoPopupDisplayFinished += OnInfoPopupDisplayFinished;
        }

        /// <summary>
        /// Removes every queued entry whose priority equals the sender's, not only entries of the
        /// sender object. Going back to front keeps the remaining indices valid after each
        /// RemoveAt.
        /// </summary>
        private void OnCullPopUpQueueOfType(InfoPopUpBase _popUpBase)
        {
            for (int i = m_liInfoPopUpBaseQueue.Count - 1; i >= 0; i--)
            {
                if (m_liInfoPopUpBaseQueue[i].ePopupPriority != _popUpBase.ePopupPriority)
                    continue;

                Debug.Log($"444: Culled pop up of type {_popUpBase.ePopupPriority} in index {i}");

                m_liInfoPopUpBaseQueue.RemoveAt(i);
            }
        }

        private void RemoveEventListeners()
        {
            for (int i = 0; i < m_arInfoPopups.Length; i++)
            {
                InfoPopUpBase infoPopUpBase = m_arInfoPopups[i];
                if (infoPopUpBase == null)
                {
                    continue;
                }

                RemoveEventListener(infoPopUpBase);
            }
        }

        private void RemoveEventListener(InfoPopUpBase _popUpBase)
        {
            _popUpBase.OnPopUpQueueChanged -= OnPopUpQueueChanged;
            _popUpBase.OnCullPopUpQueueOfType -= OnCullPopUpQueueOfType;
            _popUpBase.OnInfoPopupDisplayFinished -= OnInfoPopupDisplayFinished;
        }

        private void OnPopUpQueueChanged(InfoPopUpBase _popUp)
        {
            AddToQueue(_popUp);
        }

        public void AddToQueue(InfoPopUpBase _popUp)
        {
            // Appending when the new priority is at least the last one, or else inserting before
            // the first strictly greater one, keeps the list sorted and leaves equal priorities in
            // arrival order. Example: priorities [1, 3, 3] plus a 2 fails the append test, and the
            // loop finds the 3 at index 1, giving [1, 2, 3, 3].
            if(m_liInfoPopUpBaseQueue.Count == 0 || _popUp.ePopupPriority >= m_liInfoPopUpBaseQueue[m_liInfoPopUpBaseQueue.Count - 1].ePopupPriority)
            {
                m_liInfoPopUpBaseQueue.Add(_popUp);
            }
            else
            {
                for(int i = 0; i < m_liInfoPopUpBaseQueue.Count; i++)
                {
                    if(_popUp.ePopupPriority < m_liInfoPopUpBaseQueue[i].ePopupPriority)
                    {
                        m_liInfoPopUpBaseQueue.Insert(i, _popUp);
                        break;
                    }
                }
            }

            // Runs on every enqueue, whatever the new entry's priority, and only when a static
            // Active popup is set.
            InfoPopUpBase.Active?.TryCancelPopup();
        }

        private void OnInfoPopupDisplayFinished(InfoPopUpBase _popUp)
        {
            RemoveFromQueue();
        }

        /// <summary>
        /// Notifies and clears the static Active popup as well as this handler's own reference. It
        /// then reopens the gate, so the next LateUpdate may promote the queue head.
        /// </summary>
        public void RemoveFromQueue()
        {
            InfoPopUpBase.Active?.OnPopupRemovedFromQueue();
            InfoPopUpBase.Active = null;
            m_activeInfoPopUp = null;
            m_bNextPopUpAvailable = true;
        }

        private void LateUpdate()
        {
            // Promotion runs before the update, so a popup activated this frame already gets
            // OnLateUpdate in the same frame.
            TryNotifyNext();
            UpdateActiveInfoPopup();
        }
        
        private void TryNotifyNext()
        {
            if (!m_bNextPopUpAvailable)
            {
                return;
            }

            if (m_liInfoPopUpBaseQueue.Count == 0)
            {
                return;
            }

            InfoPopUpBase nextPopUp = m_liInfoPopUpBaseQueue[0];
            // If the head is not ready, the whole queue waits; lower entries are not tried in its
            // place.
            if(!nextPopUp.bCanSetActive())
            {
                return;
            }

            m_activeInfoPopUp = nextPopUp;
            // The entry leaves the queue before TrySetActive, so a re-enqueue raised during
            // activation is not removed here.
            m_liInfoPopUpBaseQueue.RemoveAt(0);
            m_activeInfoPopUp.TrySetActive();
            m_bNextPopUpAvailable = false;
        }

        private void UpdateActiveInfoPopup()
        {
            if (m_activeInfoPopUp == null)
            {
                return;
            }

            m_activeInfoPopUp.OnLateUpdate();
        }

        public void SkipAllPopUps()
        {
            // The active popup is dismissed even when nothing is queued.
            if (m_activeInfoPopUp != null)
            {
                m_activeInfoPopUp.DismissExternal();
            }

            if (m_liInfoPopUpBaseQueue == null || m_liInfoPopUpBaseQueue.Count == 0)
            {
                return;
            }

            // The set merges repeated entries of one popup object, so OnPopupOfTypeSkipped runs
            // once per object however many of its requests were dropped.
            HashSet<InfoPopUpBase> hashSkippedPopUps = new HashSet<InfoPopUpBase>();

            for (int i = m_liInfoPopUpBaseQueue.Count - 1; i >= 0; i--)
            {
                InfoPopUpBase popup = m_liInfoPopUpBaseQueue[i];
                if(bShouldSkipPopUp(popup))
                {
                    hashSkippedPopUps.Add(popup);
                    m_liInfoPopUpBaseQueue.RemoveAt(i);
                }
            }

            foreach (InfoPopUpBase popup in hashSkippedPopUps)
            {
                popup.OnPopupOfTypeSkipped();
            }

            hashSkippedPopUps = null;
        }

        private bool bShouldSkipPopUp(InfoPopUpBase _popup)
        {
            // Null entries and popups without bSkipOnScreenTransition stay queued. Popups with
            // bDontSkipOnDungeonToHubTransitions also stay while the game state is LeavingDungeon.
            if (_popup == null || !_popup.bSkipOnScreenTransition)
            {
                return false;
            }

            if(_popup.bDontSkipOnDungeonToHubTransitions)
            {
                if (GameStateManager.eGameState == GameStateManager.GameState.LeavingDungeon)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
