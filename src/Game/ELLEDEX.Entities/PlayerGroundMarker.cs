using System;
using UnityEngine;

namespace ELLEDEX.Entities
{
    /// <summary>
    /// The marker on the ground under a player's entity; it is hidden while the ingame UI is switched off.
    /// </summary>
    public class PlayerGroundMarker : MonoBehaviour
    {
        public static Action<bool> IngameUIToggledEvent;

        [SerializeField]
        private GameObject m_goMarker = null;

        private void Awake()
        {
            IngameUIToggledEvent += OnIngameUIToggled;
        }

        private void OnDestroy()
        {
            IngameUIToggledEvent -= OnIngameUIToggled;
        }

        private void OnIngameUIToggled(bool _bShow)
        {
            m_goMarker.SetActive(_bShow);
        }
    }
}
