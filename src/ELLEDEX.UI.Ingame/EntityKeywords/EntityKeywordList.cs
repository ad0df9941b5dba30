/*
 * Holds the keyword icons above one entity, at most one per effect group, taking display objects
 * from a pool it is given but does not create. Initialize must run before any effect-group call,
 * because Spawn and Recycle go through that pool. Applying a group spawns and shows an icon, an
 * update refreshes its fill from the group's elapsed time, and removal hides the icon and returns
 * it. OnRecycle returns every remaining icon when the list itself goes back to its pool.
 */
using System.Collections.Generic;
using LB_ObjectPooling.Unity;
using ELLEDEX.Entities.Effects;
using ELLEDEX.Entities.Effects.EffectGroup;
using UnityEngine;

namespace ELLEDEX.UI.Ingame.EntityKeywords
{
    public class EntityKeywordList : MonoBehaviour
    {
        [SerializeField] private RectTransform m_rectTransform = default;

        /// <summary>
        /// Keyed by effect group instance, so reapplying a group that is already shown is ignored
        /// rather than spawning a second icon.
        /// </summary>
        private Dictionary<EntityEffectGroup, EntityKeywordDisplay> m_dictActiveEffectGroupDisplays = new Dictionary<EntityEffectGroup, EntityKeywordDisplay>();
        private LocalUnityObjectPool<EntityKeywordDisplay> m_objectPool = null;


        private void OnDestroy()
        {
            // Only drops the reference. The pool is created and disposed by the owner that passed
            // it to Initialize.
            m_objectPool = null;
        }

        internal void Initialize(LocalUnityObjectPool<EntityKeywordDisplay> _objectPool)
        {
            m_objectPool = _objectPool;
        }

        internal void UpdatePosition(Vector2 _v2Position)
        {
            m_rectTransform.anchoredPosition = _v2Position;
        }

        public void OnRecycle()
        {
            // Returns every icon first and clears the dictionary after the loop, since removing
            // entries during enumeration would throw.
            foreach (var item in m_dictActiveEffectGroupDisplays)
            {
                m_objectPool.Recycle(item.Value);
            }
            m_dictActiveEffectGroupDisplays.Clear();
        }

        public void OnEffectGroupApplied(EntityEffectGroup _effectGroup)
        {
            if (m_dictActiveEffectGroupDisplays.ContainsKey(_effectGroup))
            {
                return;
            }

            // Parented under this list, so icons move with it when the list is repositioned.
            var display = m_objectPool.Spawn(Vector3.zero, Quaternion.identity, transform);
            m_dictActiveEffectGroupDisplays.Add(_effectGroup, display);
            display.Show(_effectGroup.Icon);
        }

        public void OnEffectGroupUpdated(EntityEffectGroup _effectGroup)
        {
            if(!m_dictActiveEffectGroupDisplays.ContainsKey(_effectGroup))
            {
                return;
            }

            // Only Duration-type groups advance; other types report 0, which keeps the icon full.
            // For example, 3 s elapsed of 12 s gives 0.25, so the fill is 0.75.
            var progressionTime = _effectGroup.eDurationType == EntityEffectDataEnums.DurationType.Duration
                                                             ? _effectGroup.fTimeSinceApplied
                                                             : 0f;

            m_dictActiveEffectGroupDisplays[_effectGroup].UpdateRelativeKeywordDuration(progressionTime / _effectGroup.fCalculatedDuration);
        }

        public void OnEffectGroupRemoved(EntityEffectGroup _effectGroup)
        {
            if(!m_dictActiveEffectGroupDisplays.ContainsKey(_effectGroup))
            {
                return;
            }

            // Hidden before recycling, then the entry is removed so a later apply of the same
            // group can spawn a new icon.
            m_dictActiveEffectGroupDisplays[_effectGroup].Hide();
            m_objectPool.Recycle(m_dictActiveEffectGroupDisplays[_effectGroup]);
            m_dictActiveEffectGroupDisplays.Remove(_effectGroup);
        }
    }
}
