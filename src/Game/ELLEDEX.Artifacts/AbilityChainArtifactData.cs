namespace ELLEDEX.Artifacts
{
    /// <summary>
    /// An artifact that chains the ability it modifies; its data is an artifact's.
    /// </summary>
    public class AbilityChainArtifactData : ArtifactData
    {
    }
}
