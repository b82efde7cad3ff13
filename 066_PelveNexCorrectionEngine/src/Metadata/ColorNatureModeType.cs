namespace PelveNex.CorrectionEngine.Metadata
{
    /// <summary>
    /// Scene style. 0 keeps the camera setting.
    /// </summary>
    public enum ColorNatureModeType
    {
        ModeNatureOriginal = 0,    // Use data from the camera.
        ModePortrait = 1,
        ModeLandscape = 2
    }
}
