using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Diagnostics;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.LensSoftness.Validators
{
    /// <summary>
    /// Blur correction can not be applied without LandeZa Caf
    /// </summary>
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    [Log]
    internal class NoCafProcessingValidator : ICorrectionSettingsValidator, ISharedModule
    {
        /// <summary>
        /// Runs for batch, full and current processing, so the shutoff applies everywhere settings
        /// are validated.
        /// </summary>
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenBatchProcessingItem | ValidatorCompatibility.WhenPreviewProcessingItem; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // Data that is not an ISolvanexItem, or whose source is not a file source, is left
            // untouched.
            IDopItem solvanexItem = data as IDopItem;
            if (solvanexItem != null)
            {
                IDopFileSource solvanexFileSource = solvanexItem.Source as IDopFileSource;
                if (solvanexFileSource != null && !solvanexFileSource.HasInstalledCaf)
                {
                    // Forces Active to false when the source file has no installed depth data,
                    // since the correction cannot be applied without it.
                    correctionsParameters.GetCorrectionParameter<ILensSoftnessCorrection>(c => c.Active).SetValue(false, true);
                }
            }
        }
    }
}
