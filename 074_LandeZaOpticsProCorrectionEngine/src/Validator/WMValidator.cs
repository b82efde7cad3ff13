/*
 * Validator that adds watermark settings when the feature object reports an expired state or an
 * invalid clock. It adds two true flags plus two embedded images encoded as PNG bytes. With no
 * feature object, or when it is unexpired with a valid clock, nothing is added. It applies to both
 * preview and batch processing.
 */
using System.ComponentModel.Composition;
using System.Drawing.Imaging;
using System.IO;

using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.DopCommon;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WMValidator : ICorrectionSettingsValidator
    {
        private readonly IOpticsProFeature opticsProFeature;

        [ImportingConstructor]
        public WMValidator([NotNull] IOpticsProFeature opticsProFeature)
        {
            this.opticsProFeature = opticsProFeature;
        }

        /// <inheritdocs />
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        /// <inheritdocs />
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // && binds tighter than ||, so this reads as null || (not expired && clock valid). For
            // example, expired with a valid clock, or unexpired with an invalid clock, both go on
            // to add the watermark.
            if (opticsProFeature == null || !opticsProFeature.IsExpired && opticsProFeature.IsClockValid)
            {
                return;
            }

            var toAdd = correctionsParameters.CorrectionSettings;
            toAdd.Add("WatermarkActive", true);
            toAdd.Add("WatermarkTrial", true);
            // Each call re-encodes both resource images into new byte arrays.
            using (var stream = new MemoryStream())
            {
                Properties.Resources.watermark11_tl.Save(stream, ImageFormat.Png);
                toAdd.Add("WatermarkPNGTopLeft", stream.ToArray());
            }

            using (var stream = new MemoryStream())
            {
                Properties.Resources.watermark11_br.Save(stream, ImageFormat.Png);
                toAdd.Add("WatermarkPNGBottomRight", stream.ToArray());
            }
        }
    }
}
