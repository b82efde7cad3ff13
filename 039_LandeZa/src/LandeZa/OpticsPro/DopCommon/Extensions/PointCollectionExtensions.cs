/*
 * Geometry helpers for point sets and polygons: axis-aligned bounding boxes, point-in-polygon
 * tests, polygon area and rounding of coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelveNex.Extensions;

namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    public static class PointCollectionExtensions
    {
        /// <summary>
        /// An empty sequence makes First throw. points is enumerated twice, once for X and once for
        /// Y. Points (1,5) and (3,2) give Rect(1,2,2,3).
        /// </summary>
        public static Rect ToBoundingBox(this IEnumerable<Point> points)
        {
            double[] xCoordinates = points.Select(x => x.X).OrderBy(x => x).ToArray();
            double left = xCoordinates.First();
            double right = xCoordinates.Last();
            double[] yCoordinates = points.Select(x => x.Y).OrderBy(x => x).ToArray();
            double top = yCoordinates.First();
            double bottom = yCoordinates.Last();
            return new Rect(left, top, right - left, bottom - top);
        }

        public static IEnumerable<Point> FromBoundingBox(this Rect rect)
        {
            // The corners run top-left, bottom-left, bottom-right, top-right.
            return new[] { rect.TopLeft, rect.BottomLeft, rect.BottomRight, rect.TopRight };
        }

        public static IEnumerable<Point> ToBoundingBoxPoints(this IEnumerable<Point> points)
        {
            return ToBoundingBox(points).FromBoundingBox();
        }

        /// <summary>
        /// Even-odd ray casting: each edge crossing flips the parity, and an odd count means the
        /// point is inside.
        /// </summary>
        public static bool IsInside(this Point[] polygon, Point point)
        {
            if (polygon.Length < 3)
            {
                // Doesn't correspond to surface
                return false;
            }

            bool oddNodes = false;
            Point p1, p2;

            // Previous point is actually the last one
            // Automatically closes the polygon if necessary
            Point prev = new Point(polygon[polygon.Length - 1].X, polygon[polygon.Length - 1].Y);

            foreach (Point polyCorner in polygon)
            {
                Point ptemp = new Point(polyCorner.X, polyCorner.Y);

                // Order the edge ends by X
                if (ptemp.X > prev.X)
                {
                    p1 = prev;
                    p2 = ptemp;
                }
                else
                {
                    p1 = ptemp;
                    p2 = prev;
                }

                // Does the edge cross the ray from the point ?
                if ((ptemp.X < point.X) == (point.X <= prev.X) && ((point.Y - p1.Y) * (p2.X - p1.X) < (p2.Y - p1.Y) * (point.X - p1.X)))
                {
                    oddNodes = !oddNodes;   
                }

                prev = ptemp;
            }

            return oddNodes;
        }

        /// <summary>
        /// Shoelace formula. The index j wraps to 0 at the last vertex to close the polygon, and
        /// the absolute value makes the result independent of winding. The square
        /// (0,0),(2,0),(2,2),(0,2) sums to 8, giving area 4. An empty array gives 0.
        /// </summary>
        public static double GetArea(this Point[] polygon)
        {
            double result = 0;
            for (int i = 0; i < polygon.Length; i++)
            {
                int j = (i + 1) % polygon.Length;
                result += polygon[i].X * polygon[j].Y;
                result -= polygon[i].Y * polygon[j].X;
            }

            result /= 2;
            return result < 0 ? -result : result;
        }

        public static IEnumerable<Point> Round(this IEnumerable<Point> points)
        {
            // Lazy: each point is rounded with PelveNex's Point.Round only when the result is
            // enumerated.
            return points.Select(point => point.Round());
        }
    }
}
