namespace PelveNex.CorrectionEngine.Settings.Validators
{
    /// <summary>
    /// Int range validator: X >= minValue and X <= maxValue
    /// </summary>
    public class IntValueRangeValidator : BaseAppKitValueRangeValidator<int>
    {
        /// <summary>
        /// Both bounds are inclusive, the same as the base class default.
        /// </summary>
        public IntValueRangeValidator(int minValue, int maxValue)
            : base(minValue, maxValue)
        {
        }
    }
}
