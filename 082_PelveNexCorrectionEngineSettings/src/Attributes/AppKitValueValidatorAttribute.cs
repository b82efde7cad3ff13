/*
 * Attaches a value validator to a property. Each attribute object builds one IAppKitValueValidator
 * in its constructor: either a double range validator from min and max, or an instance of a given
 * validator type. IsValid passes the parameter context and the value straight to that validator.
 */
using System;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Validators;

namespace PelveNex.CorrectionEngine.Settings.Attributes
{

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class AppKitValueValidatorAttribute : Attribute
    {

        private class DefaultRangeValidator : BaseAppKitValueRangeValidator<double>
        {
            public DefaultRangeValidator(double minValue, double maxValue) : base(minValue, maxValue, true)
            {
            }
        }

        private readonly IAppKitValueValidator validator;

        public AppKitValueValidatorAttribute(double min, double max)
            : this(new DefaultRangeValidator(min, max))
        {
        }

        /// <summary>
        /// Activator.CreateInstance picks the validator constructor whose parameters match
        /// ctorArgs, for example two doubles for a two-double constructor, and throws
        /// MissingMethodException when none matches.
        /// </summary>
        public AppKitValueValidatorAttribute(Type validator, params object[] ctorArgs)
            : this((IAppKitValueValidator)Activator.CreateInstance(validator, ctorArgs))
        {
            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }

            if (validator.GetInterface(typeof(IAppKitValueValidator).FullName) == null)
            {
                throw new InvalidCastException("validator must implement IAppKitValueValidator");
            }
        }

        private AppKitValueValidatorAttribute(IAppKitValueValidator validator)
        {
            this.validator = validator;
        }

        /// <summary>
        /// Every call returns the same validator instance for this attribute object.
        /// </summary>
        public IAppKitValueValidator Validator
        {
            get { return this.validator; }
        }

        public bool IsValid(ICorrectionParameter context, object value)
        {
            return this.validator.IsValid(context, value);
        }
    }

}
