namespace LB_Utility.Unity
{
    /// <summary>
    /// An asset known by its guid, which stays when the asset is renamed or moved.
    /// </summary>
    public interface IAssetGuidProvider
    {
        /// <summary>
        /// It has a setter, so an implementer must accept a written guid.
        /// </summary>
        string strGuid { get; set; }
    }
}
