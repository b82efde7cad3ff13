/*
 * Settings validator that switches off an active perspective correction when the feature its mode
 * needs is not activated. The Parallel and Rectangle modes depend on the perspective feature and
 * OctaPoints depends on the eight-point feature. The mode is read from the parameters, or from the
 * parameter's default value if none is set. Nothing changes when the correction is inactive or
 * unset, or when the mode is something else.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using Solvanex.Correction.Perspective.Feature;

namespace Solvanex.Correction.Perspective.Validator
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PerspectiveFeatureValidator : ICorrectionSettingsValidator
    {
        private readonly IPerspectiveFeature perspectiveFeature;
        private readonly IOctaPointsFeature octaPointsFeature;

        /// <summary>
        /// MEF supplies both features. Either one being null throws ArgumentNullException.
        /// </summary>
        [ImportingConstructor]
        public PerspectiveFeatureValidator(IPerspectiveFeature perspectiveFeature, IOctaPointsFeature octaPointsFeature)
        {
            if (perspectiveFeature == null)
            {
                throw new ArgumentNullException("perspectiveFeature");
            }

            if (octaPointsFeature == null)
            {
                throw new ArgumentNullException("octaPointsFeature");
            }

            this.perspectiveFeature = perspectiveFeature;
            this.octaPointsFeature = octaPointsFeature;
        }

        public ValidatorCompatibility Compatibility
        {
            get
            {
                // Declares the validator applicable in every compatibility case.
                return ValidatorCompatibility.All;
            }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            ICorrectionParameter correctionParameter = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(x => x.Active);

            // Only an Active parameter that is set and true is examined. Otherwise the settings
            // are left as they are.
            if (correctionParameter.HasValue && correctionParameter.GetValue<bool>())
            {
                ICorrectionParameter correctionParameterMode = correctionsParameters.GetCorrectionParameter<IPerspectiveCorrection>(x => x.Mode);

                // An unset mode falls back to the parameter's default value, cast to
                // PerspectiveMode.
                PerspectiveMode mode = correctionParameterMode.HasValue
                    ? correctionParameterMode.GetValue<PerspectiveMode>()
                    : (PerspectiveMode)correctionParameterMode.GetDefaultValue();

                if (mode == PerspectiveMode.Parallel || mode == PerspectiveMode.Rectangle)
                {
                    if (!perspectiveFeature.IsActivated)
                    {
                        // The correction is switched off by writing false to Active. The mode and
                        // the other perspective values are left unchanged.
                        correctionParameter.SetValue(false, true);
                    }
                }
                else if (mode == PerspectiveMode.OctaPoints)
                {
                    if (!octaPointsFeature.IsActivated)
                    {
                        // Same switch-off as above, here for the eight-point mode when its feature
                        // is not activated.
                        correctionParameter.SetValue(false, true);
                    }
                }
            }
        }
    }
}
