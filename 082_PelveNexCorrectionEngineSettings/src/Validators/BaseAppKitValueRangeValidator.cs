/*
 * Checks that a comparable value lies between a stored minimum and maximum, inclusive by default,
 * and exposes both bounds as typed values and, through IAppKitValueRangeValidator, as plain
 * objects.
 */
using System;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace PelveNex.CorrectionEngine.Settings.Validators
{
    /// <summary>
    /// Base class for range validator keeping min and max values
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class BaseAppKitValueRangeValidator<T> : BaseAppKitValueValidator<T>, IAppKitValueRangeValidator
        where T : IComparable<T>
    {
        protected BaseAppKitValueRangeValidator(T minValue, T maxValue, bool inclusive = true)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.inclusive = inclusive;
        }

        /// <summary>
        /// The typed bound goes through the explicit interface member and unboxes the stored value
        /// back to T.
        /// </summary>
        new public T MinValue
        {
            get { return (T) ((IAppKitValueRangeValidator) this).MinValue; }
        }

        new public T MaxValue
        {
            get { return (T) ((IAppKitValueRangeValidator) this).MaxValue; }
        }
        
        object IAppKitValueRangeValidator.MinValue
        {
            get { return minValue; }
        }

        object IAppKitValueRangeValidator.MaxValue
        {
            get { return maxValue; }
        }

        /// <summary>
        /// Inclusive means min &lt;= value &lt;= max, exclusive means min &lt; value &lt; max. With
        /// min 0 and max 10, a value of 10 passes when inclusive and fails when exclusive, and 0
        /// likewise. Min is not checked against max, so min greater than max rejects every value.
        /// </summary>
        public override bool IsValid(ICorrectionParameter context, T value)
        {
            return inclusive ? 
                value.CompareTo(minValue) >= 0 && !(value.CompareTo(maxValue) > 0) : 
                (value.CompareTo(minValue) > 0 && value.CompareTo(maxValue) < 0);
        }

        private readonly T minValue;
        private readonly T maxValue;
        private readonly bool inclusive = true;
    }
}
