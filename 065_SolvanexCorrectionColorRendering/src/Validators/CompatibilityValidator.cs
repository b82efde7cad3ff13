/*
 * Validates correction settings by checking the chosen color rendering type against the rendering
 * restriction. When that type is not allowed, it resets the value to Original. A parameter without
 * a value is left alone.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using LandeZaActivation;
using PelveNex.CorrectionEngine.Settings.Attributes;

namespace Solvanex.Correction.ColorRendering.Validators
{
    /// <summary>
    /// MEF shares one instance per container instead of creating one per import.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CompatibilityValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
		{
			get
			{
				return ValidatorCompatibility.All;
			}
		}

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            ICorrectionParameter correctionParameter = correctionsParameters.GetCorrectionParameter<IColorRenderingCorrection>(c => c.ColorRenderingType);
            if (!correctionParameter.HasValue)
            {
                return;
            }

            ColorRenderingType colorRenderingType = (ColorRenderingType)correctionParameter.GetValue();
            // The restriction is queried by the string tied to the enum value through its
            // attribute, not by the enum itself.
            string appKitEnumValue = AppKitEnumAttribute.GetValue(colorRenderingType);
            if (!ColorRenderingRestriction.Instance.IsColorRenderingAllowed(appKitEnumValue))
            {
                // Only a disallowed type is overwritten; allowed values stay unchanged.
                correctionParameter.SetValue(ColorRenderingType.Original, true);
            }
        }
    }
}
