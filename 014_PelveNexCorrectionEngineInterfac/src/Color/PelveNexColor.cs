/*
 * Holds a colour as four byte channels with value equality: Equals, == and != compare all four
 * channels, and the hash packs them into a single int.
 */
namespace PelveNex
{
    using System;

    /// <summary>
    /// An 8-bit ARGB colour as the engine picks and takes it (picked colours, colour settings).
    /// Transparent (alpha 0) means "no colour".
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        /// <summary>
        /// This is white with alpha 0, so under Equals it differs from a transparent black
        /// FromArgb(0, 0, 0, 0).
        /// </summary>
        public static readonly Color Transparent = FromArgb(0, 255, 255, 255);

        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            // Alpha 255 makes the colour fully opaque.
            return FromArgb(255, r, g, b);
        }

        public bool Equals(Color other)
        {
            return A == other.A && R == other.R && G == other.G && B == other.B;
        }

        public override bool Equals(object obj)
        {
            return obj is Color && Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            // Packs the channels into one int. For example, A=255, R=16, G=32, B=64 gives
            // 0xFF102040, and any A above 127 makes the result negative.
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public static bool operator ==(Color left, Color right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Color left, Color right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            // Prints eight hex digits in A, R, G, B order, so Transparent shows as #00FFFFFF.
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }
}
