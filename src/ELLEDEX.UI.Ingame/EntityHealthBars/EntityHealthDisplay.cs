/*
 * Sizes, fills, tints and places a health bar for one entity on a screen-space canvas. Initialize
 * sets the width from max health and applies the current relative health. Later health changes go
 * through SetRelativeHealth, which also hides the bar at full health. UpdatePosition maps a world
 * point through the main camera's viewport into canvas space, and does nothing while the bar is
 * hidden.
 */
using ELLEDEX.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace ELLEDEX.UI.Ingame.EntityHealthBars
{
    public class EntityHealthDisplay : MonoBehaviour
    {
        [SerializeField] private RectTransform m_rectTransform = default;
        [SerializeField] private Image m_imgHealthBar = default;
        [SerializeField] private Gradient m_gradient = default;

        private float m_fLastRelativeHealthCache;

        public bool m_bIsCompanionHealthBar = false;
        

        internal void Initialize(float _fBaseWidth, float _fWidthMultiplier, Entity _entity, EntityDataSheetInstance _dataSheetInstance)
        {
            // Width grows linearly with max health while height is kept: base 40, multiplier 0.5
            // and max health 200 give a width of 140.
            m_rectTransform.sizeDelta = new Vector2(_fBaseWidth + _dataSheetInstance.fMaxHealth * _fWidthMultiplier, m_rectTransform.sizeDelta.y);
            SetRelativeHealth(_entity.fGetRelativeHealth());

            m_bIsCompanionHealthBar = _dataSheetInstance.bIsCompanion;
        }

        internal void SetRelativeHealth(float _fRelativeHealth)
        {
            m_fLastRelativeHealthCache = _fRelativeHealth;
            m_imgHealthBar.fillAmount = _fRelativeHealth;
            m_imgHealthBar.color = m_gradient.Evaluate(_fRelativeHealth);
            // A relative health of 1 or more deactivates the bar, so undamaged entities show none.
            gameObject.SetActive(_fRelativeHealth < 1f);
        }

        internal void OnEntityHealthChanged(float _fNewHealthValue, float _fRelativeHealth)
        {
            SetRelativeHealth(_fRelativeHealth);
        }

        internal void UpdatePosition(Vector3 _v3WorldPosition, Vector2 _v2ScreenSize)
        {
            if(!gameObject.activeSelf)
            {
                return;
            }

            var v2Viewport = UnityEngine.Camera.main.WorldToViewportPoint(_v3WorldPosition);
            // The Vector3 viewport point converts to Vector2, dropping depth, and is scaled per
            // axis: viewport (0.5, 0.25) with size 1920x1080 gives (960, 270).
            m_rectTransform.anchoredPosition = _v2ScreenSize * v2Viewport;
        }
    }
}
