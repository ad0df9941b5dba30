namespace ELLEDEX.CameraSystem.Ingame
{
    /// <summary>
    /// Shakes the ingame camera on impacts unless it is disabled.
    /// </summary>
    public static class CameraShake
    {
        public static bool bDisabled
        {
            get; set;
        }
    }
}
