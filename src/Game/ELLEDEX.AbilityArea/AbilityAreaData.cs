using System;
using UnityEngine;

namespace ELLEDEX.AbilityArea
{
    /// <summary>
    /// Where an ability's area is and how it moves while the ability is used.
    /// </summary>
    [Serializable]
    public class AbilityAreaData
    {
        public enum MovementType
        {
            Stationary,
            StationaryToEntityCursor,
            FollowEntity
        }

        [SerializeField]
        private MovementType m_eMovementType = MovementType.Stationary;

        public MovementType eMovementType
        {
            get { return m_eMovementType; }
        }
    }
}
