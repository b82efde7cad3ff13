using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace PelveNex.CorrectionEngine.Settings.Validators
{
    /// <summary>
    /// Float range validator: X >= minValue and X <= maxValue
    /// </summary>
    public class FloatValueRangeValidator : BaseAppKitValueRangeValidator<float>
    {
        /// <summary>
        /// Both bounds are inclusive; the float comparison makes a NaN value count as valid here.
        /// </summary>
        public FloatValueRangeValidator(float minValue, float maxValue)
            : base(minValue, maxValue, true)
        {
        }
    }
}
