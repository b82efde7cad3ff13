/*
 * Caps the chrominance strength of raw images at 100 when an item is loaded or a preset is
 * applied. For example, 150 becomes 100, while 80 or exactly 100 stays as it is. Items that are
 * not an IDopItem with a single, raw source are ignored. So is a chrominance parameter that has no
 * value.
 */
using System.ComponentModel.Composition;
using Solvanex.Correction.Noise.Properties;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Validator
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    internal class RawValidator : ICorrectionSettingsValidator, ISharedModule
    {
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenLoadingItem | ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenApplyingInitialPreset; }
        }

        public void ValidateSettings (ICorrectionsParameters correctionsParameters, object data)
        {
            var item = data as IDopItem;
            if (item != null)
            {
                var dopSource = item.Source as IDopSingleSource;
                if (dopSource != null && dopSource.Metadata.IsRaw)
                {
                    var param = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.Chrominance);
                    // The stored value is read as a float; the comparison is strict, so exactly
                    // 100 is not rewritten.
                    if (param.HasValue && (float)param.GetValue () > 100.0f)
                    {
                        param.SetValue (100.0f);
                    }
                }
            }
        }
    }
}
