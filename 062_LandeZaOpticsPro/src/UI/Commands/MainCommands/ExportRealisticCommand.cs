namespace LandeZa.OpticsPro.UI.Commands.MainCommands
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;
    using LandeZa.OpticsPro.Interfaces.Processing;
    using LandeZa.OpticsPro.Interfaces.Sidecars;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    using NotNullAttribute = PostSharp.Patterns.Contracts.NotNullAttribute;
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// Defines the export realistic command class.
    /// </summary>
    [ExportModuleType("ExportRealisticCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportRealisticCommand : WpfCommands.MainCommands.MainCommand
    {
        #region Fields

        /// <summary>
        /// The sidecar accessor.
        /// </summary>
        private readonly ISidecarService sidecarService;

        /// <summary>
        /// The processing service statistics.
        /// </summary>
        private readonly IProcessingServiceStatistics processingServiceStatistics;

        /// <summary>
        /// The processing service.
        /// </summary>
        private readonly IProcessingService processingService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportRealisticCommand"/> class.
        /// </summary>
        /// <param name="processingServiceParam">The processing service.</param>
        /// <param name="sidecarServiceParam">The sidecar service.</param>
        /// <param name="processingServiceStatistics">The processing service statistics.</param>
        [ImportingConstructor]
        public ExportRealisticCommand([NotNull] IProcessingService processingServiceParam, [NotNull] ISidecarService sidecarServiceParam, [NotNull] IProcessingServiceStatistics processingServiceStatistics)
        {
            // The NotNull contracts guard these parameters, so no manual null checks follow.
            this.processingService = processingServiceParam;
            this.sidecarService = sidecarServiceParam;
            this.processingServiceStatistics = processingServiceStatistics;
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
            // Passing false selects the realistic rendering, unlike the linear command's true.
            RawExport.RawExportForICC(
                false,
                this.processingService,
                this.sidecarService,
                this.processingServiceStatistics);
        }

        /// <summary>
        /// Handles the can execute routed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs" /> instance containing the event data.</param>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled by default; the command is enabled only when all checks below pass.
            e.CanExecute = false;

            // Fetched again each time the command state is queried, so it follows the current
            // selection.
            IDopSelectionManager selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();

            // Exactly one item must be selected; none or several disable the command.
            if (selectionManager.SelectedItems.Count() != 1)
            {
                return;
            }

            // A null entry in a one-item selection still leaves the command disabled.
            IDopItem dopItem = selectionManager.SelectedItems.ElementAtOrDefault(0);

            if (dopItem == null)
            {
                return;
            }

            // A source without metadata passes; a known non-raw image is rejected.
            var metadataHolder = dopItem.Source as IDopMetadataHolder;

            if (metadataHolder != null && !metadataHolder.Metadata.IsRaw)
            {
                return;
            }

            e.CanExecute = true;
        }

        #endregion
    }
}
