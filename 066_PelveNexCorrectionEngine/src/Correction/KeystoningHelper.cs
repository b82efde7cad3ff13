namespace PelveNex.CorrectionEngine.Correction
{
    using System;

    /// <summary>
    /// The engine's keystoning modes: how the control points describe the shape to straighten.
    /// </summary>
    public enum KeystoningMode
    {
        /// <summary>Two lines (points 0-1 and 2-3) that should be parallel.</summary>
        Parallel,

        /// <summary>The four corners, in order, of a shape that should be a rectangle.</summary>
        Rectangle,

        /// <summary>Two pairs of lines (0-1 with 2-3, 4-5 with 6-7), each pair to be made parallel.</summary>
        OctaPoints
    }

    /// <summary>
    /// Checks control points before the engine computes a keystoning from them.
    /// </summary>
    public class KeystoningHelper : SingletonProviderBase<KeystoningHelper>
    {
        /// <summary>
        /// The points come as X, Y pairs: 4 points for Parallel and Rectangle, 8 for OctaPoints.
        /// A configuration is valid when no line has both ends on the same spot, the lines of a
        /// pair do not cross each other, and a rectangle's corners make a convex shape (no crossed
        /// sides, no three corners in a row). A wrong number of values is invalid.
        /// </summary>
        public bool IsPointsConfigurationValid(KeystoningMode mode, double[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            switch (mode)
            {
                case KeystoningMode.Parallel:
                    return points.Length == 8 && IsLinePairValid(points, 0);
                case KeystoningMode.Rectangle:
                    return points.Length == 8 && IsConvexQuadrilateral(points);
                case KeystoningMode.OctaPoints:
                    return points.Length == 16 && IsLinePairValid(points, 0) && IsLinePairValid(points, 4);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The lines first-(first+1) and (first+2)-(first+3), in point indices.
        /// </summary>
        private static bool IsLinePairValid(double[] points, int first)
        {
            return !IsSamePoint(points, first, first + 1)
                && !IsSamePoint(points, first + 2, first + 3)
                && !SegmentsCross(points, first, first + 1, first + 2, first + 3);
        }

        private static bool IsConvexQuadrilateral(double[] points)
        {
            int sign = 0;
            for (int i = 0; i < 4; i++)
            {
                double cross = Cross(points, i, (i + 1) % 4, (i + 2) % 4);
                int current = Math.Sign(cross);
                if (current == 0 || (sign != 0 && current != sign))
                {
                    return false;
                }

                sign = current;
            }

            return true;
        }

        private static bool SegmentsCross(double[] points, int a, int b, int c, int d)
        {
            return Math.Sign(Cross(points, a, b, c)) * Math.Sign(Cross(points, a, b, d)) < 0
                && Math.Sign(Cross(points, c, d, a)) * Math.Sign(Cross(points, c, d, b)) < 0;
        }

        /// <summary>
        /// The z component of (b - a) x (c - b): its sign tells on which side of a-b the point c
        /// turns.
        /// </summary>
        private static double Cross(double[] points, int a, int b, int c)
        {
            double abx = points[2 * b] - points[2 * a];
            double aby = points[2 * b + 1] - points[2 * a + 1];
            double bcx = points[2 * c] - points[2 * b];
            double bcy = points[2 * c + 1] - points[2 * b + 1];
            return abx * bcy - aby * bcx;
        }

        private static bool IsSamePoint(double[] points, int a, int b)
        {
            return points[2 * a] == points[2 * b] && points[2 * a + 1] == points[2 * b + 1];
        }
    }
}
