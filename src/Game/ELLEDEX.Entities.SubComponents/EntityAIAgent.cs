using System;
using ELLEDEX.AI.Behaviors;

namespace ELLEDEX.Entities.SubComponents
{
    /// <summary>
    /// The AI of an entity: idle until it notices a player, then aggro; tells when its state changes.
    /// </summary>
    public class EntityAIAgent : EntitySubComponent
    {
        public event Action<AIAction.AIAgentStates> OnAggroStateChanged;

        public AIAction.AIAgentStates eAggroState
        {
            get; private set;
        }

        public void SetAggroState(AIAction.AIAgentStates _eAggroState)
        {
            if (eAggroState == _eAggroState)
            {
                return;
            }
            eAggroState = _eAggroState;
            OnAggroStateChanged?.Invoke(_eAggroState);
        }
    }
}
