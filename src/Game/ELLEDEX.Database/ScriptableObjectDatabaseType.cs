namespace ELLEDEX.Database
{
    /// <summary>
    /// The game's databases that GameDatabaseLoader loads; a database's address is its type's name.
    /// </summary>
    public enum ScriptableObjectDatabaseType
    {
        Artifact,
        EntityDataSheet,
        MilestoneDatabase0,
        MilestoneDatabase1,
        MilestoneDatabase2,
        MilestoneDatabase3
    }
}
