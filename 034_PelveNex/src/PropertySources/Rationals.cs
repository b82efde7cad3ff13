using System;
using System.Globalization;

namespace PelveNex.PropertySources
{
    /// <summary>
    /// EXIF RATIONAL: two unsigned 32-bit terms, written "numerator/denominator".
    /// </summary>
    [Serializable]
    public struct UnsignedRational : IComparable
    {
        public UnsignedRational(uint numerator, uint denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        /// <summary>
        /// Reads "n/d" (as ToString writes it) or a bare "n", meaning n/1. Bad text throws
        /// FormatException.
        /// </summary>
        public UnsignedRational(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            var parts = text.Trim().Split('/');
            if (parts.Length > 2)
            {
                throw new FormatException(string.Format("'{0}' is not a rational", text));
            }
            Numerator = uint.Parse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            Denominator = parts.Length == 2 ? uint.Parse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture) : 1;
        }

        public uint Numerator { get; private set; }

        public uint Denominator { get; private set; }

        /// <summary>
        /// Compares by value, so 1/2 and 2/4 are equal; a zero denominator sorts as 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is UnsignedRational))
            {
                return 1;
            }
            var other = (UnsignedRational)obj;
            return ((ulong)Numerator * other.Denominator).CompareTo((ulong)other.Numerator * Denominator);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", Numerator, Denominator);
        }
    }

    /// <summary>
    /// EXIF SRATIONAL: two signed 32-bit terms, written "numerator/denominator".
    /// </summary>
    [Serializable]
    public struct SignedRational : IComparable
    {
        public SignedRational(int numerator, int denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public int Numerator { get; private set; }

        public int Denominator { get; private set; }

        /// <summary>
        /// Compares by value, so 1/2 and 2/4 are equal; a negative denominator flips the sign.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is SignedRational))
            {
                return 1;
            }
            var other = (SignedRational)obj;
            long left = (long)Numerator * other.Denominator;
            long right = (long)other.Numerator * Denominator;
            int sign = Math.Sign((long)Denominator * other.Denominator);
            return sign < 0 ? right.CompareTo(left) : left.CompareTo(right);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", Numerator, Denominator);
        }
    }
}
