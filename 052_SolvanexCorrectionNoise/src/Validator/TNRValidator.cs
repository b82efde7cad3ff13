/*
 * When an item is loaded or a preset is applied, switches on the TNR and EIS corrections for
 * multi-frame images that will use Prime noise removal. A noise parameter without a stored value
 * is treated as its default. So an unset Active flag or method can still meet the condition
 * through its default. The two corrections are only ever switched on, never off. Items without
 * metadata, and data that is not an IDopItem, are skipped.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Validator
{
    [PartCreationPolicy (CreationPolicy.Shared)]
    internal class TNRValidator : ICorrectionSettingsValidator, ISharedModule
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
                var dopItem = item.Source as IDopMetadataHolder;
                if (dopItem?.Metadata != null)
                {
                    var activeCorrParam = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.Active);
                    // Falls back to the parameter's default so that a preset which leaves Active
                    // unset is judged by the value the correction would actually use.
                    var isNoiseActive = (bool)(activeCorrParam.HasValue ? activeCorrParam.GetValue () : activeCorrParam.GetDefaultValue ());
                    var noiseMethodCorrParam = correctionsParameters.GetCorrectionParameter<INoiseCorrection> (c => c.NoiseRemovalMethod);
                    var noiseMethod = (NoiseRemovalMethod)(noiseMethodCorrParam.HasValue ? noiseMethodCorrParam.GetValue () : noiseMethodCorrParam.GetDefaultValue ());
                    // All three conditions are needed; with noise inactive, or a method other than
                    // Prime, the TNR and EIS settings keep whatever they had.
                    if (dopItem.Metadata.IsMultiFrame && isNoiseActive && noiseMethod == NoiseRemovalMethod.Prime)
                    {
                        // Both Active flags are set together, without checking whether they were
                        // already on.
                        correctionsParameters.GetCorrectionParameter<ITNRCorrection> (c => c.Active).SetValue (true);
                        correctionsParameters.GetCorrectionParameter<IEISCorrection> (c => c.Active).SetValue (true);
                    }
                }
            }
        }
    }
}
