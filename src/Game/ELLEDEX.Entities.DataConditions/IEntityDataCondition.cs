namespace ELLEDEX.Entities.DataConditions
{
    /// <summary>
    /// A condition checked on an entity, whatever it compares.
    /// </summary>
    public interface IEntityDataCondition
    {
        void Initialize(Entity _checkSource, bool _bEventBased);

        bool bGetConditionMetState(Entity _checkTarget, Entity _checkSource = null);

        void ResetData();

        void Dispose();
    }
}
