/*
 * Base for validators that write one boolean into a lighting correction parameter when settings
 * are validated for a preview or batch item. The expression picks the parameter, and
 * ValidateSettings finds it on the given parameters and stores GetIsEnabledValue(data). By default
 * that value is the constructor flag, and subclasses can override it to inspect the data.
 */
using System;
using System.Linq.Expressions;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Lighting.Validator
{
    public abstract class LightingV3CorrectionOptimizationValidatorBase : ICorrectionSettingsValidator, ISharedModule
    {
        private readonly Expression<Func<ILightingCorrection, object>> expression;
        private readonly bool isEnabled;

        protected LightingV3CorrectionOptimizationValidatorBase(
            [NotNull] Expression<Func<ILightingCorrection, object>> expression, bool isEnabled)
        {
            this.expression = expression;
            this.isEnabled = isEnabled;
        }

        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem; }
        }

        public void ValidateSettings([NotNull] ICorrectionsParameters correctionsParameters, object data)
        {
            correctionsParameters.GetCorrectionParameter(expression).SetValue(GetIsEnabledValue(data), true);
        }

        /// <summary>
        /// Ignores data; subclasses override it to add conditions.
        /// </summary>
        protected virtual bool GetIsEnabledValue(object data)
        {
            return isEnabled;
        }
    }
}
