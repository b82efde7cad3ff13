/*
 * Bridges the untyped validator interface to a typed IsValid by converting the incoming object to
 * T first.
 */
using System;
using System.Globalization;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace PelveNex.CorrectionEngine.Settings.Validators
{
    public abstract class BaseAppKitValueValidator<T> : IAppKitValueValidator
    {
        public abstract bool IsValid(ICorrectionParameter context, T value);

        /// <summary>
        /// Convert.ChangeType uses the invariant culture, so a string such as "1.5" converts the
        /// same way on any machine. Only InvalidCastException is rewrapped; other conversion errors
        /// propagate as thrown.
        /// </summary>
        bool IAppKitValueValidator.IsValid(ICorrectionParameter context, object value)
        {
            try
            {
                value = Convert.ChangeType(value, typeof (T), CultureInfo.InvariantCulture);

            }
            catch (InvalidCastException exception)
            {
                throw new InvalidCastException("Validator type doesn't match ovject type or object must implement IConvertible", exception);
            }
            return IsValid(context, (T) value);
        }
    }
}
