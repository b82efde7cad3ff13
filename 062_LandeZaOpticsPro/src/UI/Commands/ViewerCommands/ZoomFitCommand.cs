namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility.Attributes;
    using PelveNex.UI.UI.ZoomManager;

    /// <summary>
    /// Represents the fit zoom command.
    /// </summary>
    [ExportModuleType("ZoomFitCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ZoomFitCommand : BaseZoomCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoomFitCommand"/> class.
        /// </summary>
        [ImportingConstructor]
        public ZoomFitCommand(IApplicationNavigationService applicationNavigationService)
            : base(applicationNavigationService, 0, Key.F3 /* Zoom fit key */, ModifierKeys.None)
        {
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Handles the executed routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs" /> instance containing the event data.</param>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Fits the whole image into the viewer. F3 triggers it with no modifier; the true
            // argument matches the one the 100% zoom passes to SetZoom.
            ZoomManager zoomManager = GetZoomManager();
            if (zoomManager != null)
            {
                zoomManager.FitToScreen(true);
            }
        }

        #endregion
    }
}
