namespace ELLEDEX.CharacterCreation.Character
{
    /// <summary>
    /// The body type of a player character; customization pieces look different for each.
    /// </summary>
    public enum BodyType
    {
        BodyTypeA,
        BodyTypeB
    }
}
