namespace PelveNex.CorrectionEngine.Metadata
{
     /// <summary>
     /// Selects between the camera's own colour and an external rendering file.
     /// </summary>
     public enum ColorCustomModeType
    {
        ModeCustomOriginal = 0,    // Use data from the camera.
        ModeCustomICC = 1       // Use a ICC or any other video-rendering file.
    }
}
