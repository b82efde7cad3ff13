using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Viewer.Interfaces.Image;
using LandeZa.OpticsPro.Interfaces.Preview;
using PostSharp.Patterns.Contracts;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Preview.Viewer.Image
{
    using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;
    /// <summary>
    ///     The comparison image factory service.
    /// </summary>
    public class ComparisonImageFactory : ICorrectedImageFactory
    {
        /// <summary>
        ///     Service to create <see cref="IScheduledPreview" />.
        /// </summary>
        private readonly IPreviewService previewService;

        /// <summary>
        ///     The scheduler.
        /// </summary>
        private readonly IProcessingScheduler processingScheduler;

        /// <summary>
        /// The correction settings service
        /// </summary>
        private readonly ICorrectionSettingsService correctionSettingsService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ComparisonImageFactory" /> class.
        /// </summary>
        /// <param name="previewService">Service to create <see cref="IScheduledPreview" />.</param>
        /// <param name="processingScheduler">Service managing update requests.</param>
        /// <param name="correctionSettingsService">The correction settings service.</param>
        public ComparisonImageFactory(
            [NotNull]IPreviewService previewService,
            [NotNull]IProcessingScheduler processingScheduler,
            [NotNull]ICorrectionSettingsService correctionSettingsService)
        {
            this.previewService = previewService;
            this.processingScheduler = processingScheduler;
            this.correctionSettingsService = correctionSettingsService;
        }

        /// <inheritdoc />
        public ICorrectedImage Create(
            ISourceImage sourceImage, 
            ICorrectionFilter correctionFilter, 
            ICoordinatesConverterFactory coordinatesConverterFactory,
            IEventsQueue eventsQueue)
        {
            // A null source image yields null instead of an image, so callers must check the
            // result.
            if (sourceImage == null)
            {
                return null;
            }

            // Each call builds a new ComparisonImage that also receives the settings service; the
            // factory keeps no reference to it.
            var correctedImage = new ComparisonImage(
                previewService, 
                processingScheduler, 
                sourceImage, 
                correctionFilter,
                coordinatesConverterFactory,
                eventsQueue,
                correctionSettingsService);

            return correctedImage;
        }
    }
}
