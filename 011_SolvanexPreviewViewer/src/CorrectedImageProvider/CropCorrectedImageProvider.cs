/*
 * Supplies corrected images through the base provider, with its comparison filter fixed to a
 * CropComparisonFilter built from the correction settings service. The other dependencies pass to
 * the base class unchanged.
 */
using PelveNex.UI.Filters;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Viewer.Interfaces.Image;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Preview.Viewer.CorrectedImageProvider
{
    public class CropCorrectedImageProvider : CorrectedImageProvider
    {
        public CropCorrectedImageProvider(ISourceImageProvider sourceImageProvider, ICorrectedImageFactory correctedImageFactory, ICorrectionSettingsService correctionSettingsService, ICoordinatesConverterFactory coordinatesConverterFactory)
            : base(sourceImageProvider, correctedImageFactory, new CropComparisonFilter(correctionSettingsService), coordinatesConverterFactory)
        {
        }
    }
}
