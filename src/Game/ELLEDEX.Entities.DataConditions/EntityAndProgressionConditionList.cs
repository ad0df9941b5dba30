/*
 * Keeps a list of entity conditions and a list of progression conditions, and checks them in that
 * order, stopping at the first one that is not met. The entity conditions' lifetime is tied to the
 * entity last passed in. Callers initialize with an entity, call OnUpdate each frame so that a
 * changed entity re-initializes the conditions, and dispose when done.
 */
using System;
using System.Collections.Generic;
using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.Entities.DataConditions
{
    /// <summary>
    /// Conditions on an entity and on the player's progression, met together when each of them is met (an empty list
    /// is met). The entity conditions are initialized for the entity they are checked on, again when that entity
    /// changes, and disposed when no longer checked.
    /// </summary>
    [Serializable]
    public class EntityAndProgressionConditionList
    {
        [SerializeReference]
        private List<IEntityDataCondition> m_liEntityConditions = new List<IEntityDataCondition>();
        [SerializeReference]
        private List<IProgressionMilestoneDataCondition> m_liProgressionConditions = new List<IProgressionMilestoneDataCondition>();

        private Entity m_checkEntity = null;
        private bool m_bInitialized = false;

        public void InitializeConditions(Entity _checkEntity)
        {
            // Disposes first so conditions set up for an earlier entity are released before being
            // initialized again.
            DisposeConditions();
            m_checkEntity = _checkEntity;
            m_bInitialized = true;
            foreach (IEntityDataCondition condition in m_liEntityConditions)
            {
                // Passes false, so no condition starts an event listener; their state is only read
                // when bConditionsMet polls them.
                condition.Initialize(_checkEntity, false);
            }
        }

        public void OnUpdate(float _fDeltaTime, Entity _checkEntity)
        {
            // Compares references only; the delta time is unused, and passing null after an entity
            // re-initializes the conditions with null.
            if (_checkEntity != m_checkEntity)
            {
                InitializeConditions(_checkEntity);
            }
        }

        public bool bConditionsMet(Entity _checkEntity)
        {
            foreach (IEntityDataCondition condition in m_liEntityConditions)
            {
                if (!condition.bGetConditionMetState(_checkEntity))
                {
                    return false;
                }
            }
            foreach (IProgressionMilestoneDataCondition condition in m_liProgressionConditions)
            {
                // Progression conditions ignore the checked entity and are always checked against
                // the shared static target.
                if (!condition.bGetConditionMetState(ProgressionMilestoneDataConditionList.s_mockCheckTarget))
                {
                    return false;
                }
            }
            return true;
        }

        public void ResetConditionData()
        {
            foreach (IEntityDataCondition condition in m_liEntityConditions)
            {
                condition.ResetData();
            }
        }

        public void DisposeConditions()
        {
            // Makes disposal run once per initialization: a second call, or a call before any
            // initialization, returns here.
            if (!m_bInitialized)
            {
                return;
            }
            m_bInitialized = false;
            m_checkEntity = null;
            foreach (IEntityDataCondition condition in m_liEntityConditions)
            {
                condition.Dispose();
            }
        }
    }
}
