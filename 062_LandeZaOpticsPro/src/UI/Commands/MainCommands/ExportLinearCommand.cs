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
    /// Defines the export linear command class.
    /// </summary>
    [ExportModuleType("ExportLinearCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportLinearCommand : WpfCommands.MainCommands.MainCommand
    {
        #region Fields

        /// <summary>
        /// The processing service.
        /// </summary>
        private readonly IProcessingService processingService; 

        /// <summary>
        /// The sidecar accessor
        /// </summary>
        private readonly ISidecarService sidecarService;

        /// <summary>
        /// The processing service statistics.
        /// </summary>
        private readonly IProcessingServiceStatistics processingServiceStatistics;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportLinearCommand"/> class.
        /// </summary>
        /// <param name="processingServiceParam">The processing service.</param>
        /// <param name="sidecarServiceParam">The sidecar service.</param>
        /// <param name="processingServiceStatistics">The processing service statistics.</param>
        [ImportingConstructor]
        public ExportLinearCommand([NotNull] IProcessingService processingServiceParam, [NotNull] ISidecarService sidecarServiceParam, [NotNull] IProcessingServiceStatistics processingServiceStatistics)
        {
            // The PostSharp NotNull contracts on the parameters reject nulls, so no manual checks
            // are made here.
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
            // Passing true selects the linear rendering; the realistic command uses the same call
            // with false.
            RawExport.RawExportForICC(
                true,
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
            // Starts disabled, so every early return below leaves the command unavailable.
            e.CanExecute = false;

            // The selection manager is looked up on each query. It must be registered, because the
            // result is used without a null check.
            IDopSelectionManager selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();

            // Count() walks the whole sequence; zero items or several items disable the export.
            if (selectionManager.SelectedItems.Count() != 1)
            {
                return;
            }

            // The single selected item can still be null, which also disables the export.
            IDopItem dopItem = selectionManager.SelectedItems.ElementAtOrDefault(0);

            if (dopItem == null)
            {
                return;
            }

            // A source without metadata is allowed. Only a source whose metadata says it is not
            // raw blocks the export.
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
