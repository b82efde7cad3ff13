using System;

namespace PelveNex.Helpers
{
    /// <summary>
    /// Clamping and tolerance comparisons of numbers.
    /// </summary>
    public static class MathHelper
    {
        /// <summary>
        /// Default tolerance of the comparisons, the one PointExtensions and SizeExtensions use.
        /// </summary>
        public const double DefaultEpsilon = 0.0001;

        /// <summary>
        /// value limited to [minimum, maximum]: below gives minimum, above gives maximum.
        /// </summary>
        public static T Clamp<T>(T value, T minimum, T maximum) where T : IComparable<T>
        {
            if (value.CompareTo(minimum) < 0)
            {
                return minimum;
            }
            if (value.CompareTo(maximum) > 0)
            {
                return maximum;
            }
            return value;
        }

        /// <summary>
        /// True when the two values are at most epsilon apart.
        /// </summary>
        public static bool IsEqualTo(this double value1, double value2, double epsilon = DefaultEpsilon)
        {
            return Math.Abs(value1 - value2) <= epsilon;
        }

        public static bool IsDifferentThan(this double value1, double value2, double epsilon = DefaultEpsilon)
        {
            return !IsEqualTo(value1, value2, epsilon);
        }
    }
}
