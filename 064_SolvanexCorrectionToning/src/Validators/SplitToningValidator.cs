/*
 * Runs as a settings validator when an item is loaded or when a preset or initial preset is
 * applied. Whenever the split toning feature is not activated, it downgrades a stored Split toning
 * mode to Single. Other settings pass through untouched.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Extensibility;
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using Solvanex.Correction.Toning.Feature;

namespace Solvanex.Correction.Toning.Validators
{
    [ExportInModule(typeof(ICorrectionSettingsValidator), typeof(ISharedModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [MultiplyInherit(MultiplyInheritTypes.ExportOnly)]
    public class SplitToningValidator : ICorrectionSettingsValidator
    {
        private readonly ISplitToningFeature splitToningFeature;

        [ImportingConstructor]
        public SplitToningValidator(ISplitToningFeature splitToningFeature)
        {
            if (splitToningFeature == null)
                throw new ArgumentNullException("splitToningFeature");

            this.splitToningFeature = splitToningFeature;
        }

        public ValidatorCompatibility Compatibility
        {
            // The flags are combined with bitwise OR, so the validator takes part in all three
            // situations.
            get { return ValidatorCompatibility.WhenLoadingItem | ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenApplyingInitialPreset; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            if (!splitToningFeature.IsActivated)
            {
                //the feature has been removed: force correction to single toning mode
                var parameter = correctionsParameters.GetCorrectionParameter<IToningCorrection>(c => c.ToningMode);

                // HasValue guards against items that store no toning mode. Stored Single values
                // and absent values are left as they are.
                if (parameter.HasValue && (ToningMode)parameter.GetValue() == ToningMode.Split)
                    parameter.SetValue(ToningMode.Single);
            }
        }
    }
}
