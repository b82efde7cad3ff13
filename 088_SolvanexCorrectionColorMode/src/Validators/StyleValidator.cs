/*
 * Resets the color-mode style to Original when the stored style is not allowed by the activation
 * style restriction. Unlike the filter check, it runs only when an item is loaded or when an
 * initial or regular preset is applied.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using LandeZaActivation;

namespace Solvanex.Correction.ColorMode.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StyleValidator: ICorrectionSettingsValidator
    {
        #region Implementation of ICorrectionSettingsValidator

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenLoadingItem | ValidatorCompatibility.WhenApplyingInitialPreset | ValidatorCompatibility.WhenApplyingPreset; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var correctionParameter = correctionsParameters.GetCorrectionParameter<IColorModeCorrection>(c => c.Style);
            // Nothing happens when the Style parameter is absent.
            if (correctionParameter.HasValue)
            {
                // Maps the stored enum to its AppKit string, which is what the restriction
                // compares against.
                var currentValue = AppKitEnumAttribute.GetValue((ColorModeStyle)correctionParameter.GetValue());
                if (!ColorModeStyleRestriction.Instance.IsColorModeAllowed(currentValue))
                {
                    correctionParameter.SetValue(ColorModeStyle.Original, true);
                }
            }
        }

        #endregion
    }
}
