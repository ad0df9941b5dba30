using System;
using UnityEngine;

namespace ELLEDEX.Interactables
{
    /// <summary>
    /// A marker over something in the world with its icon; it tells when it becomes active or inactive and when its
    /// icon changes. A story indicator marks the story's way.
    /// </summary>
    public class InteractableIndicator : MonoBehaviour
    {
        public static event Action<bool, InteractableIndicator> OnIndicatorActiveStateChanged;
        public static event Action<InteractableIndicator> OnIndicatorIconChangeEvent;

        [SerializeField]
        private Sprite m_icon = null;
        [SerializeField]
        private bool m_bIsStoryIndicator = false;

        public Sprite Icon
        {
            get { return m_icon; }
        }

        public bool bIsStoryIndicator
        {
            get { return m_bIsStoryIndicator; }
        }

        public Vector3 v3GetWorldPosition()
        {
            return transform.position;
        }

        public void SetIcon(Sprite _icon)
        {
            m_icon = _icon;
            OnIndicatorIconChangeEvent?.Invoke(this);
        }

        private void OnEnable()
        {
            OnIndicatorActiveStateChanged?.Invoke(true, this);
        }

        private void OnDisable()
        {
            OnIndicatorActiveStateChanged?.Invoke(false, this);
        }
    }
}
