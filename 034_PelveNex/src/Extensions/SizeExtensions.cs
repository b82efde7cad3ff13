/*
 * Extension helpers for WPF sizes: scaling, swapping width and height, and tests for positive or
 * near-zero sides.
 */
using PelveNex.Helpers;
using System.Windows;

namespace PelveNex.Extensions
{
    public static class SizeExtensions
    {
        public static Size Scale(this Size s, double scale)
        {
            // The Size constructor throws ArgumentException for a negative width or height, so a
            // negative factor fails here.
            return new Size(s.Width * scale, s.Height * scale);
        }
        public static Size Scale(this Size s, Size scale)
        {
            return new Size(s.Width * scale.Width, s.Height * scale.Height);
        }

        public static Size Swap(this Size s)
        {
            return new System.Windows.Size(s.Height, s.Width);
        }

        public static bool IsPositive(this Size s)
        {
            return s.Width > 0 && s.Height > 0;
        }
        
        public static bool IsEmpty(this System.Windows.Size size)
        {
            // Unlike Size's own IsEmpty property, this counts a size as empty when either side is
            // within the tolerance of zero, so 0 by 5 is empty.
            return MathHelper.IsEqualTo(size.Width, 0, MathHelper.DefaultEpsilon) || MathHelper.IsEqualTo(size.Height, 0, MathHelper.DefaultEpsilon);
        }
    }
}
