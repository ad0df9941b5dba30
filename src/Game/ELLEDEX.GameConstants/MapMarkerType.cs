namespace ELLEDEX.GameConstants
{
    /// <summary>
    /// What a marker of the floor map stands for: a room not yet discovered, or what a room holds.
    /// </summary>
    public enum MapMarkerType
    {
        Undiscovered,
        Encounter,
        Challenge,
        Event,
        Goal,
        Shop
    }
}
