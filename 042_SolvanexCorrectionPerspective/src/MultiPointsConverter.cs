using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Globalization;

namespace Solvanex.Correction.Perspective
{
    /// <summary>
    /// Converts a <see cref="MultiPoints"/> object to or from a double[].
    /// </summary>
    internal class MultiPointsConverter : TypeConverter
    {
        private const int Octa = 8;

        private const int Quad = 4;

        /// <inheritdoc />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Every source type is reported as convertible, but ConvertFrom still casts the value
            // to double[].
            return true;
        }

        /// <inheritdoc />
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var convertedValue = (double[])value;
            // Example: 8 values give 4 points and Parallel; FromPoints then expects 4 * 2 = 8
            // values and accepts them.
            return MultiPoints.FromPoints(this.GetPerspectiveMode(convertedValue.Length), convertedValue);
        }

        /// <inheritdoc />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return ((MultiPoints)value).ToDoubleArray();
        }
        
        /// <summary>
        /// Gets the <see cref="PerspectiveMode"/> according to the point count.
        /// </summary>
        /// <param name="coordinateCount">
        /// The number of values.
        /// </param>
        /// <returns>
        /// The <see cref="PerspectiveMode"/>.
        /// </returns>
        private PerspectiveMode GetPerspectiveMode(int coordinateCount)
        {
            // Halving turns the coordinate count into a point count; an odd length such as 9 also
            // gives 4, and FromPoints then throws ArgumentException because 9 is not 8.
            switch (coordinateCount / 2)
            {
                case Quad:
                    // The array carries no mode, so four points always map to Parallel; a
                    // Rectangle instance converted out and back returns as Parallel.
                    return PerspectiveMode.Parallel;
                case Octa:
                    return PerspectiveMode.OctaPoints;

                default:
                    // The message shows the coordinate count, not the point count: 12 values
                    // appear as 12.
                    throw new NotSupportedException(
                        string.Format(
                            "A perspective mode with {0} points is not supported.",
                            coordinateCount));
            }
        }
    }
}
