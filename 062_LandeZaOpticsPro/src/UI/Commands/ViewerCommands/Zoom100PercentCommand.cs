namespace LandeZa.OpticsPro.UI.Commands.ViewerCommands
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility.Attributes;
    using PelveNex.UI.UI.ZoomManager;

    /// <summary>
    /// Represents the 100% zoom command.
    /// </summary>
    [ExportModuleType("Zoom100PerCentCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Zoom100PerCentCommand : BaseZoomCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Zoom100PerCentCommand" /> class.
        /// </summary>
        [ImportingConstructor]
        public Zoom100PerCentCommand(
            IApplicationNavigationService applicationNavigationService)
            : base(applicationNavigationService, 0, Key.F4 /* Zoom100  key */, ModifierKeys.None)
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
            // A scale of 1 is 100%, one image pixel to one screen pixel. F4 triggers it with no
            // modifier, and the second argument is passed as true, as for fit.
            ZoomManager zoomManager = GetZoomManager();
            if (zoomManager != null)
            {
                zoomManager.SetZoom(1d, true);
            }
        }

        #endregion
    }
}
