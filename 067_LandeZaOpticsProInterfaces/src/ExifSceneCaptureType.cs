namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Scene capture types
    /// </summary>
    public enum ExifSceneCaptureType : short
    {
        /// <summary>
        /// With no explicit values the members number from 0 upward, so reordering them changes
        /// their stored values.
        /// </summary>
        Standard,
        Landscape,
        Portrait,
        NightScene
    }
}
