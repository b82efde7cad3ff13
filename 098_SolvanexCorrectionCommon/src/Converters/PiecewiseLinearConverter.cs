using System;
using System.Globalization;
using System.Linq;
using System.Windows;

using Solvanex.UI.Converters;

namespace Solvanex.Correction.Common.Converters
{
    /// <summary>
    /// Maps slider positions (Y) to values (X) through a piecewise linear function, and scales the
    /// step sizes to the slope of the current piece.
    /// </summary>
    public class PiecewiseLinearConverter : ISliderValueConverter
    {
        #region Private Properties

        /// <summary>
        /// Points of the function in order. The first of these points is considered as the lower end of the first line, and the last is the upper end of the last line.
        /// </summary>
        private readonly Point[] intervals;

        private readonly double defaultSmallChange;

        private readonly double defaultLargeChange;

        /// <summary>
        /// For each line (required between every 2 intervals) of the function, contains the coefficients of the line (line = coeffs[0]*x + coeffs[1]).
        /// </summary>
        private Tuple<double, double>[] linearCoeffs;

        #endregion

        #region Constructors

        public PiecewiseLinearConverter(
            Point[] intervals, 
            double smallChange, 
            double largeChange, 
            double initialValue)
        {
            if (intervals == null)
            {
                throw new ArgumentNullException("intervals");
            }

            // Lookups count the points at or below a value, so X and Y are expected to rise from
            // one point to the next.
            if (intervals.Length < 2 || intervals.Distinct().Count() == 1)
            {
                throw new ArgumentException("The 'intervals' array cannot be empty, have only 1 point, or have only points that are equal.", "intervals");
            }

            this.intervals = intervals;
            this.Minimum = intervals[0].X;
            this.Maximum = intervals[intervals.Length - 1].X;

            this.defaultSmallChange = smallChange;
            this.defaultLargeChange = largeChange;
            this.SmallChange = this.defaultSmallChange;
            this.LargeChange = this.defaultLargeChange;

            this.CalculateLinearCoefficients();
            // The steps start scaled to the piece that contains initialValue.
            this.UpdateChanges(initialValue);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Min of the slider range.
        /// </summary>
        public double Minimum { get; set; }

        /// <summary>
        /// Max of the slider range.
        /// </summary>
        public double Maximum { get; set; }

        public double LargeChange { get; private set; }

        public double SmallChange { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// This function is suitable to be used as the 'Value' in a binding to a slider and the property of preview tool options for a tool (including the value of the slider).
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double sliderValue = (double)value;

            int index = this.GetIntervalIndexBySliderValue(sliderValue);

            double a = this.linearCoeffs[index].Item1;
            double b = this.linearCoeffs[index].Item2;

            // Inverts slider = a * value + b. With points (0,0), (10,50), (100,100), slider 55.56
            // lies on piece 1 (a = 0.5556, b = 44.44) and gives value 20.
            double convertedValue = (sliderValue - b) / a;

            // Both directions recompute the steps from the actual value, so the steps follow the
            // piece under the thumb.
            this.UpdateChanges(convertedValue);

            return convertedValue;
        }

        /// <summary>
        /// This function is suitable to be used as the 'Value' in a binding from the property of preview tool options for a tool (including the value of the slider).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double actualValue = (double)value;
            int index = this.GetIntervalIndexByValue(actualValue);

            double a = this.linearCoeffs[index].Item1;
            double b = this.linearCoeffs[index].Item2;

            // With the same points, value 20 lies on piece 1 and gives slider 0.5556 * 20 + 44.44
            // = 55.56.
            double convertedValue = a * actualValue + b;

            this.UpdateChanges(actualValue);

            return convertedValue;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Calculates the linear equation between each intervals.
        /// </summary>
        private void CalculateLinearCoefficients()
        {
            this.linearCoeffs = new Tuple<double, double>[this.intervals.Length - 1];
            for (int i = 1; i < this.intervals.Length; i++)
            {
                Point p1 = this.intervals[i - 1];
                Point p2 = this.intervals[i];
                
                // The slope of each piece, from its two end points: (0,0) to (10,50) gives a = 5
                // and b = 0.
                double aCoeff = (p2.Y - p1.Y) / (p2.X - p1.X);

                double bCoeff = p1.Y - aCoeff * p1.X;

                this.linearCoeffs[i - 1] = new Tuple<double, double>(aCoeff, bCoeff);
            }
        }

        /// <summary>
        /// Retrieves the current interval index of the linear function depending on the value
        /// </summary>
        /// <returns>The interval index</returns>
        private int GetIntervalIndexByValue(double value)
        {
            // Counts the points with X at or below the value, minus one. Value 20 counts 2 and
            // gives piece 1. Values below the first point clamp to 0; values at or past the last
            // point clamp to the last piece.
            int intervalIndex = this.intervals.Count(p => p.X <= value) - 1;

            intervalIndex = Math.Max(0, intervalIndex);

            intervalIndex = Math.Min(this.linearCoeffs.Length - 1, intervalIndex);

            return intervalIndex;
        }

        /// <summary>
        /// Retrieves the current interval index of the linear function depending on the sliderValue
        /// </summary>
        /// <returns>The interval index</returns>
        private int GetIntervalIndexBySliderValue(double sliderValue)
        {
            // Same count on Y. Slider 55.56 counts 2 and gives piece 1.
            int intervalIndex = this.intervals.Count(p => p.Y <= sliderValue) - 1;

            intervalIndex = Math.Max(0, intervalIndex);

            intervalIndex = Math.Min(this.linearCoeffs.Length - 1, intervalIndex);

            return intervalIndex;
        }

        /// <summary>
        /// Changes the SmallChange and LargeChange values.
        /// They depend on the current interval chosen by the value.
        /// </summary>
        /// <param name="value">The current value about which to calculate the value of LargeChange and SmallChange.</param>
        private void UpdateChanges(double value)
        {
            int intervalIndex = this.GetIntervalIndexByValue(value);
            double mult = this.linearCoeffs[intervalIndex].Item1;

            // The defaults are in value units and the slope turns them into slider units: slope 5
            // and a default small change of 0.1 give 0.5.
            this.SmallChange = mult * this.defaultSmallChange;
            this.LargeChange = mult * this.defaultLargeChange;
        }
        #endregion
    }
}
