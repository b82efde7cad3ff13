namespace PelveNex.CorrectionEngine.Image
{
    /// <summary>
    /// Result of ImageIO.IsImageSupported: Supported, or why the engine will not process the file.
    /// NotChecked means the file could not be examined (its format is not one the engine reads).
    /// </summary>
    public enum SupportedImageState
    {
        Supported = 0,
        NotChecked,
        FileNotFound,
        NoProfile,
        ImageWrongSizeTooSmall,
        ImageWrongSizeTooTall,
        ImageWrongSizeTooWide,
    }
}
