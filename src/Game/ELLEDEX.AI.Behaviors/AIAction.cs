namespace ELLEDEX.AI.Behaviors
{
    /// <summary>
    /// An action of an entity's AI; the states an AI agent is in.
    /// </summary>
    public class AIAction
    {
        public enum AIAgentStates
        {
            Idle,
            Aggro
        }
    }
}
