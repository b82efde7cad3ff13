/*
 * Builds a corrected image whose settings are layered twice. The base image's settings are wrapped
 * in a ComparisonCorrectionSettings, and that is wrapped in a ValidatedSettings built from the
 * source image's IValidationSource metadata. The outer layer replaces the base CorrectionSettings,
 * and Dispose tears the layers down from the outermost inwards.
 */
using Solvanex.Interfaces.Image.Metadata;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Viewer.Interfaces.Image;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using System;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Preview.Viewer.Image
{
    using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;
    public class ComparisonImage : CorrectedImage
    {
        #region Fields

        private readonly ComparisonCorrectionSettings comparisonSettings;

        #endregion

        #region Constructors

        public ComparisonImage(IPreviewService previewService, IProcessingScheduler scheduler, ISourceImage sourceImage, ICorrectionFilter correctionFilter,
            ICoordinatesConverterFactory coordinatesConverterFactory, IEventsQueue eventsQueue, ICorrectionSettingsService correctionSettingsService)
            : base(previewService, scheduler, sourceImage, correctionFilter, coordinatesConverterFactory, eventsQueue)
        {
            // base.CorrectionSettings reads the inherited implementation, because the override
            // below has not been assigned yet at this point.
            this.comparisonSettings = new ComparisonCorrectionSettings(base.CorrectionSettings, correctionSettingsService, true);
            this.CorrectionSettings = new ValidatedSettings(
                sourceImage.GetMetadata<IValidationSource>().Item,
                this.comparisonSettings, correctionSettingsService, ValidatorCompatibility.All);
        }

        #endregion

        #region CorrectedImage Members

        public override ICorrectionSettings CorrectionSettings { get; }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The order is the validated settings first (only if they implement IDisposable), then the
        /// comparison wrapper, then the base image, so each wrapper is released before the thing it
        /// wraps.
        /// </summary>
        public override void Dispose()
        {
            (CorrectionSettings as IDisposable)?.Dispose();
            this.comparisonSettings.Dispose();
            base.Dispose();
        }

        #endregion
    }
}
