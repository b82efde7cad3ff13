/*
 * Extension helpers for WPF points: rounding, clamping into a rectangle, tolerance-based
 * comparison, scaling, offsetting and swapping axes. Each returns a new Point and leaves the input
 * unchanged.
 */
using PelveNex.Helpers;
using System;
using System.Windows;

namespace PelveNex.Extensions
{
    public static class PointExtensions
    {
        public static Point Round(this Point p)
        {
            // Math.Round rounds halves to the nearest even value, so (2.5, 3.5) becomes (2, 4).
            return new Point(Math.Round(p.X), Math.Round(p.Y));
        }

        public static Point Clamp(this Point p, Rect rect)
        {
            // Each axis is limited independently, X to the rectangle's left and right edges and Y
            // to its top and bottom.
            return new Point(
                MathHelper.Clamp(p.X, rect.Left, rect.Right), 
                MathHelper.Clamp(p.Y, rect.Top, rect.Bottom));
        }

        public static bool IsDifferentThan(this Point p1, Point p2, double epsilon = MathHelper.DefaultEpsilon)
        {
            // Two points differ when either coordinate differs beyond the tolerance. IsEqualTo is
            // the exact negation.
            return MathHelper.IsDifferentThan(p1.X, p2.X, epsilon) || 
                   MathHelper.IsDifferentThan(p1.Y, p2.Y, epsilon);
        }

        public static bool IsEqualTo(this Point p1, Point p2, double epsilon = MathHelper.DefaultEpsilon)
        {
            return !p1.IsDifferentThan(p2, epsilon);
        }

        public static bool IsEqualTo(this Point p1, System.Drawing.PointF p2, double epsilon = MathHelper.DefaultEpsilon)
        {
            // The float coordinates widen to double before the comparison.
            return p1.IsEqualTo(new Point(p2.X, p2.Y), epsilon);
        }
        public static Point Scale(this Point p, Size scale)
        {
            // Scales each axis by its own factor: Width for X and Height for Y.
            return new Point(p.X * scale.Width, p.Y * scale.Height);
        }

        public static Point Scale(this Point p, double scale)
        {
            return new Point(p.X * scale, p.Y * scale);
        }

        public static Point Offset(this Point p, Size offset)
        {
            return new Point(p.X + offset.Width, p.Y + offset.Height);
        }

        public static Point Offset(this Point p, Point offset)
        {
            return new Point(p.X + offset.X, p.Y + offset.Y);
        }

        public static Point Swap(this Point p)
        {
            return new Point(p.Y, p.X);
        }
    }
}
