using System;
using System.Globalization;

namespace PelveNex.Helpers
{
    /// <summary>
    /// A fraction of two 64-bit terms. NaN is 0/0. Arithmetic results are reduced to lowest
    /// terms; an overflow throws <see cref="FractionException"/>.
    /// </summary>
    public class Fraction
    {
        /// <summary>
        /// Precision of <see cref="ToFraction"/>: the fraction found is within this of the value.
        /// </summary>
        private const double Tolerance = 1e-9;

        public Fraction(long numerator, long denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public Fraction(double value)
        {
            // Infinity or magnitudes beyond long make this constructor throw FractionException,
            // through ToFraction.
            var fraction = ToFraction(value);
            Numerator = fraction.Numerator;
            Denominator = fraction.Denominator;
        }

        public long Numerator { get; private set; }

        public long Denominator { get; private set; }

        public bool IsNaN()
        {
            return Denominator == 0 && Numerator == 0;
        }

        public double ToDouble()
        {
            return IsNaN() ? double.NaN : (double)Numerator / Denominator;
        }

        /// <summary>
        /// Simplest fraction for a value, by continued fractions: 0.5 gives 1/2, 1.3333333333 gives
        /// 4/3, 0.3 gives 3/10. NaN gives NaN; infinities and values beyond long throw.
        /// </summary>
        public static Fraction ToFraction(double value)
        {
            if (double.IsNaN(value))
            {
                return new Fraction(0, 0);
            }
            try
            {
                checked
                {
                    // long.MaxValue becomes 2^63 as a double, so this bound keeps every later cast
                    // to long in range.
                    if (double.IsInfinity(value) || Math.Abs(value) >= long.MaxValue)
                    {
                        throw new OverflowException();
                    }
                    long sign = value < 0 ? -1 : 1;
                    double rest = Math.Abs(value);
                    // h/k are the convergents; each step takes the integer part and inverts the
                    // remainder.
                    long h = 1, hPrevious = 0, k = 0, kPrevious = 1;
                    double x = rest;
                    do
                    {
                        // Trace for 0.75: a=0 gives 0/1; x=1.333 and a=1 give 1/1; x≈3 and a=3
                        // give (3·1+0)/(3·1+1) = 3/4, and the remainder then ends the loop. In
                        // this checked block, a cast or product too large for long throws
                        // OverflowException.
                        long a = (long)Math.Floor(x);
                        long hNext = a * h + hPrevious;
                        long kNext = a * k + kPrevious;
                        hPrevious = h; h = hNext;
                        kPrevious = k; k = kNext;
                        double remainder = x - a;
                        // A remainder under tolerance means x is an integer to within precision;
                        // inverting it would give a huge term.
                        if (remainder < Tolerance)
                        {
                            break;
                        }
                        x = 1 / remainder;
                    }
                    while (Math.Abs(rest - (double)h / k) > Tolerance * Math.Max(1, rest));
                    // The sign goes on the numerator, so the denominator stays positive.
                    return new Fraction(sign * h, k);
                }
            }
            catch (OverflowException exception)
            {
                throw new FractionException(string.Format(CultureInfo.InvariantCulture, "Cannot convert {0} to a fraction", value), exception);
            }
        }

        public static Fraction operator -(Fraction fraction, double value)
        {
            // Example: 1/2 − 0.25 becomes 1/2 − 1/4, which is (4−2)/8 and reduces to 1/4.
            return Subtract(fraction, ToFraction(value));
        }

        private static Fraction Subtract(Fraction left, Fraction right)
        {
            if (left.IsNaN() || right.IsNaN())
            {
                return new Fraction(0, 0);
            }
            try
            {
                checked
                {
                    var numerator = left.Numerator * right.Denominator - right.Numerator * left.Denominator;
                    var denominator = left.Denominator * right.Denominator;
                    return Reduce(numerator, denominator);
                }
            }
            catch (OverflowException exception)
            {
                throw new FractionException("Overflow while subtracting fractions", exception);
            }
        }

        private static Fraction Reduce(long numerator, long denominator)
        {
            // Euclid on absolute values leaves the greatest common divisor in a; 1/2 − 0.5 gives
            // 0/4, so a=4 and the result is 0/1.
            long a = Math.Abs(numerator), b = Math.Abs(denominator);
            while (b != 0)
            {
                var t = a % b;
                a = b;
                b = t;
            }
            // Skipping a of 0 (both terms zero) avoids dividing by zero; a of 1 needs no division.
            if (a > 1)
            {
                numerator /= a;
                denominator /= a;
            }
            // Reduced results always keep the sign on the numerator.
            if (denominator < 0)
            {
                numerator = -numerator;
                denominator = -denominator;
            }
            return new Fraction(numerator, denominator);
        }

        /// <summary>
        /// "n/d", or "n" when the denominator is 1, or "NaN".
        /// </summary>
        public override string ToString()
        {
            if (IsNaN())
            {
                return "NaN";
            }
            if (Denominator == 1)
            {
                // Invariant culture keeps the text free of locale digit grouping or signs.
                return Numerator.ToString(CultureInfo.InvariantCulture);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", Numerator, Denominator);
        }
    }
}
