using System;

namespace ELLEDEX.EntityAbilities.AbilityStateMachine
{
    /// <summary>
    /// The states an entity's abilities go through; it tells when a player's cast fails for lack of mana.
    /// </summary>
    public static class EntityAbilityStateMachine
    {
        public static event Action<int> OnPlayerOutOfManaFx;

        internal static void PlayOutOfManaFx(int _iPlayerId)
        {
            OnPlayerOutOfManaFx?.Invoke(_iPlayerId);
        }
    }
}
