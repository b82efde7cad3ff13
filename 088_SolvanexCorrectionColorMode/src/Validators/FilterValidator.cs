/*
 * Resets the color filter to Original when the stored filter is not allowed by the activation
 * filter restriction. It declares itself compatible with every validation occasion.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using LandeZaActivation;

namespace Solvanex.Correction.ColorMode.Validators
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilterValidator: ICorrectionSettingsValidator
    {
        #region Implementation of ICorrectionSettingsValidator

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.All; }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            var correctionParameter = correctionsParameters.GetCorrectionParameter<IColorModeCorrection>(c=>c.Filter);
            // An absent Filter parameter is left untouched.
            if(correctionParameter.HasValue)
            {
                // The restriction is keyed by the enum's AppKit string, not by the enum value, so
                // the check goes through AppKitEnumAttribute.GetValue first.
                var currentValue = AppKitEnumAttribute.GetValue((ColorModeFilter)correctionParameter.GetValue());
                if (!ColorFilterRestriction.Instance.IsFilterAllowed(currentValue))
                {
                    correctionParameter.SetValue(ColorModeFilter.Original, true);
                }
            }
        }

        #endregion
    }
}
