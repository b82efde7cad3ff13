namespace LandeZa.OpticsPro.Interfaces.UI
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Interface for service responsible for Viewer.FocusVisualStyle switching
    /// </summary>
    [ExportModuleType]
    public interface IViewerFocusHandler : ISharedModule
    {
        /// <summary>
        /// Set the keyboard focus to the viewer and update the visual focus style
        /// (to allow photo switching via keyboard)
        /// </summary>
        void SetFocusToViewer();
    }
}
