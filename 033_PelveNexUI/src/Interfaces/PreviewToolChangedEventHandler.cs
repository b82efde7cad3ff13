namespace PelveNex.UI.Interfaces
{
    /// <summary>
    /// Handles a change of preview tool
    /// </summary>
    /// <param name="previewTool">The new preview tool</param>
    public delegate void PreviewToolChangedEventHandler(IPreviewTool previewTool);
}
