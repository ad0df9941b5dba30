// Stand-in for UnityEngine.UI's Selectable (Unity is not available here): interactable, including the CanvasGroups
// above it, and whether the pointer is inside, which the pointer enter/exit events set. There are no transitions.
// OnPointerEntered/OnPointerExited are not Unity's: the game's UI package raises them on pointer enter/exit (src uses
// them on Toggles and Selectables).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        protected bool isPointerInside { get; set; }

        public event Action OnPointerEntered;
        public event Action OnPointerExited;

        /// <summary>
        /// Interactable itself and in every CanvasGroup above it.
        /// </summary>
        public virtual bool IsInteractable()
        {
            foreach (CanvasGroup group in GetComponentsInParents<CanvasGroup>())
            {
                if (!group.interactable)
                {
                    return false;
                }
            }
            return m_Interactable;
        }

        public virtual void OnPointerEnter(PointerEventData _eventData)
        {
            isPointerInside = true;
            OnPointerEntered?.Invoke();
        }

        public virtual void OnPointerExit(PointerEventData _eventData)
        {
            isPointerInside = false;
            OnPointerExited?.Invoke();
        }

        private IEnumerable<T> GetComponentsInParents<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    yield return found;
                }
            }
        }
    }
}
