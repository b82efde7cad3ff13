using System;
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using LandeZaActivation;
using PelveNex;
using LandeZa.OpticsPro.Activation.Restrictions;
using ColorFilterRestriction = LandeZa.OpticsPro.Activation.Restrictions.ColorFilterRestriction;

namespace Solvanex.Correction.Filter.Validators
{
    /// <summary>
    /// FilterValidator, a validator for the filter correction settings.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FilterValidator : ICorrectionSettingsValidator
    {
        /// <summary>
        /// The validator only turns the tint off; it never changes the stored filter.
        /// </summary>
        private readonly IColorFilterRestriction colorFilterRestriction;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterValidator"/> class.
        /// </summary>
        public FilterValidator()
            : this(SingletonProviderBase<ColorFilterRestriction, ColorFilterRestriction>.Instance)
        {
        }

        /// <summary>
        /// Lets a restriction be passed in directly; the parameterless constructor uses the shared
        /// singleton.
        /// </summary>
        internal FilterValidator(IColorFilterRestriction colorFilterRestriction)
        {
            if (colorFilterRestriction == null)
            {
                throw new ArgumentNullException("colorFilterRestriction");
            }

            this.colorFilterRestriction = colorFilterRestriction;
        }

        /// <summary>
        /// Gets the compatibility of this validator (with Processing, Creator and Catalog).
        /// </summary>
        public ValidatorCompatibility Compatibility
        {
            get
            {
                // Runs in every host the ValidatorCompatibility value covers.
                return ValidatorCompatibility.All;
            }
        }

        /// <summary>
        /// Validates the specified corrections parameters.
        /// </summary>
        /// <param name="correctionsParameters">The corrections parameters.</param>
        /// <param name="data">The data.</param>
        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // When no filter is stored, the validator does nothing, and a saved Active flag stays
            // as it is.
            var param = correctionsParameters.GetCorrectionParameter<IFilterCorrection>(c => c.Filter);
            if (param.HasValue)
            {
                // The stored value is cast to ColorModeFilter and turned into its AppKitEnum key,
                // the same key the view model uses with AllowedFilters.
                var key = AppKitEnumAttribute.GetValue((ColorModeFilter)param.GetValue());

                // Modification of the Validator to restrict the parameter if doesn't comply with restrictions
                if (!colorFilterRestriction.IsFilterAllowed(key))
                {
                    // A filter that is not allowed keeps its value, but the tint is switched off,
                    // so the setting can still be read yet has no effect.
                    var activeParam = correctionsParameters.GetCorrectionParameter<IFilterCorrection>(c => c.Active);
                    if (activeParam != null)
                    {
                        activeParam.SetValue(false);
                    }
                }
            }
        }
    }
}
