using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using PelveNex.UI.UI.Tools;

namespace Solvanex.Correction.Perspective
{
    /// <summary>
    /// Stores multiple point (<see cref="PointF"/>).
    /// </summary>
    public class MultiPoints
    {
        /// <summary>
        /// The maximum number of point used, for the 
        /// <see cref="PerspectiveMode.OctaPoints"/> <see cref="PerspectiveMode"/>.
        /// </summary>
        private const int MaxPointCount = 8;

        /// <summary>
        /// Holds the points.
        /// </summary>
        private readonly PointF[] points = new PointF[MaxPointCount];

        /// <summary>
        /// Gets or sets the <see cref="PerspectiveMode"/> assiciated to the points.
        /// </summary>
        public PerspectiveMode Mode { get; set; }

        /// <summary>
        /// Gets an enumeration over the points.
        /// </summary>
        public IEnumerable<PointF> Points
        {
            // Always exposes all eight slots, even in a four-point mode; callers must use Mode to
            // know how many are meaningful.
            get { return this.points; }
        }

        /// <summary>
        /// Checks if the points correspond to the default points.
        /// </summary>
        /// <param name="mode">The current <see cref="PerspectiveMode"/>.</param>
        /// <returns>True if the points correspond to the default points.</returns>
        public bool IsEmpty(PerspectiveMode mode)
        {
            // The first four points are checked in every mode, because Parallel and Rectangle use
            // exactly four.
            var empty = this.points[0].IsEmpty
                && this.points[1].IsEmpty 
                && this.points[2].IsEmpty 
                && this.points[3].IsEmpty;

            // The last four slots count only for OctaPoints, so leftover values there never make a
            // four-point mode look non-empty.
            if (mode == PerspectiveMode.OctaPoints && empty)
            {
                empty &= this.points[4].IsEmpty && this.points[5].IsEmpty && this.points[6].IsEmpty 
                    && this.points[7].IsEmpty;
            }

            return empty;
        }
        
        /// <summary>
        /// Initializes a <see cref="MultiPoints"/> instance from the specified points.
        /// </summary>
        /// <param name="mode">The perspective mode.</param>
        /// <param name="points">The points, from 4 to 8 depending the mode.</param>
        /// <returns>The initialized instance.</returns>
        public static MultiPoints FromPoints(PerspectiveMode mode, double[] points)
        {
            // Both overloads reject null before reading Length, so the caller gets an argument
            // error rather than a null reference.
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            // Each point takes two values, X then Y, so a four-point mode expects 8 doubles and
            // OctaPoints expects 16.
            var pointCount = GetPointCount(mode) * 2;
            // An unknown mode gives a count of zero, so only an empty array passes this check and
            // every slot stays at the origin.
            if (points.Length != pointCount)
            {
                throw new ArgumentException("points.Length");
            }

            var instance = new MultiPoints { Mode = mode };
            // Pairs are read in order: values 0 and 1 become point 0, values 2 and 3 become point
            // 1, and so on.
            for (var i = 0; i < points.Length; i += 2)
            {
                // Doubles are narrowed to float, so precision beyond float range is lost on the
                // round trip.
                instance.points[i / 2] = new PointF((float)points[i], (float)points[i + 1]);
            }

            return instance;
        }

        /// <summary>
        /// Initializes a <see cref="MultiPoints"/> instance from the specified points.
        /// </summary>
        /// <param name="mode">The perspective mode.</param>
        /// <param name="points">The points, from 4 to 8 depending the mode.</param>
        /// <returns>The initialized instance.</returns>
        public static MultiPoints FromPoints(PerspectiveMode mode, System.Windows.Point[] points)
        {
            if (points == null)
            {
                throw new ArgumentNullException("points");
            }

            // Here the count is in points, not coordinates, unlike the double overload.
            var pointCount = GetPointCount(mode);
            if (points.Length != pointCount)
            {
                throw new ArgumentException("points.Length");
            }

            var instance = new MultiPoints { Mode = mode };
            for (var i = 0; i < points.Length; i++)
            {
                instance.points[i] = new PointF((float)points[i].X, (float)points[i].Y);
            }

            return instance;
        }

        /// <summary>
        /// Converts the instance to a double array.
        /// </summary>
        /// <returns>The double array representing this instance.</returns>
        public double[] ToDoubleArray()
        {
            // The layout is interleaved X, Y per point, matching what FromPoints(mode, double[])
            // reads back.
            var coordinates = new List<double>
            {
                this.points[0].X, this.points[0].Y,
                this.points[1].X, this.points[1].Y,
                this.points[2].X, this.points[2].Y,
                this.points[3].X, this.points[3].Y,
            };

            // Only OctaPoints appends the last four points, giving 16 values; every other mode
            // gives 8.
            if (this.Mode == PerspectiveMode.OctaPoints)
            {
                coordinates.Add(this.points[4].X);
                coordinates.Add(this.points[4].Y);
                coordinates.Add(this.points[5].X);
                coordinates.Add(this.points[5].Y);
                coordinates.Add(this.points[6].X);
                coordinates.Add(this.points[6].Y);
                coordinates.Add(this.points[7].X);
                coordinates.Add(this.points[7].Y);
            }

            return coordinates.ToArray();
        }

        /// <summary>
        /// Converts the instance to an arrar of normalized(0..1) points.
        /// </summary>
        /// <returns>The arrar of normalized points.</returns>
        public NormalizedPoint[] ToNormalizedPoints()
        {
            // Coordinates are passed through unchanged, so the stored points must already be in
            // the 0..1 range.
            var coordinates =
                new List<NormalizedPoint> 
            {
                new NormalizedPoint(this.points[0].X, this.points[0].Y),
                new NormalizedPoint(this.points[1].X, this.points[1].Y),
                new NormalizedPoint(this.points[2].X, this.points[2].Y),
                new NormalizedPoint(this.points[3].X, this.points[3].Y),
            };

            if (this.Mode == PerspectiveMode.OctaPoints)
            {
                coordinates.Add(new NormalizedPoint(this.points[4].X, this.points[4].Y));
                coordinates.Add(new NormalizedPoint(this.points[5].X, this.points[5].Y));
                coordinates.Add(new NormalizedPoint(this.points[6].X, this.points[6].Y));
                coordinates.Add(new NormalizedPoint(this.points[7].X, this.points[7].Y));
            }

            return coordinates.ToArray();
        }

        /// <summary>
        /// Gets the point count according to the <see cref="PerspectiveMode"/>
        /// </summary>
        /// <param name="perspectiveMode">
        /// The <see cref="PerspectiveMode"/>.
        /// </param>
        /// <returns>The point count.</returns>
        private static int GetPointCount(PerspectiveMode perspectiveMode)
        {
            // Parallel and Rectangle share four points; any other mode yields zero.
            switch (perspectiveMode)
            {
                case PerspectiveMode.Parallel:
                case PerspectiveMode.Rectangle:
                    return 4;
                case PerspectiveMode.OctaPoints:
                    return 8;
                default:
                    return 0;
            }
        }
    }
}
