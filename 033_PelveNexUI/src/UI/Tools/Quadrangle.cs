/*
 * Holds exactly four point handles plus the four segments joining consecutive points, closing back
 * to the first, and acts as one handle for hover, selection and dragging. It counts as hovered on
 * its interior or on any point or segment. A drag captures the screen positions of all points at
 * its first move call and shifts every point by the delta from those positions. ResetSelection
 * clears them, so the next drag captures afresh. All points of a drag move by the same shift,
 * which keeps the shape unchanged.
 */
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// Defines a quadrangle delimited by four points and its derived segments.
    /// </summary>
    public class Quadrangle : IToolHandle
    {
        private readonly IToolPointHandle[] points;
        private Point[] mouseDownPoints;

        private bool isMouseOver;

        /// <summary>
        /// Initializes a new instance of the <see cref="Quadrangle"/> class.
        /// </summary>
        /// <param name="points">The points that delimit the quadrangle.</param>
        public Quadrangle([NotNull] IEnumerable<IToolPointHandle> points)
        {
            // Points keeps the enumerable as passed, while the array is a snapshot used for the
            // count check and segment building; any count other than four throws.
            Points = points;
            this.points = points.ToArray();

            if (this.points.Length != 4)
            {
                throw new ArgumentException("A quadrangle must be build out of 4 points");
            }

            Lines = BuildHandles().ToArray();
        }

        /// <summary>
        /// Gets the points.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        public IEnumerable<IToolPointHandle> Points { get; }

        /// <summary>
        /// Gets the lines.
        /// </summary>
        /// <value>
        /// The lines.
        /// </value>
        public IEnumerable<ToolSegmentHandle> Lines { get; }

        /// <inheritdoc/>
        public bool IsMouseOver
        {
            // The own flag is ORed with every child's flag, so hovering one corner makes the whole
            // shape hovered.
            get { return isMouseOver || Points.Any(x => x.IsMouseOver) || Lines.Any(x => x.IsMouseOver); }
            set
            {
                // Setting clears each child's hover flag; UpdateMouseOverStatus recomputes them
                // right after.
                isMouseOver = value;
                Points.ForEach(x => x.IsMouseOver = false);
                Lines.ForEach(x => x.IsMouseOver = false);
            }
        }

        /// <inheritdoc/>
        public bool IsSelected { get; set; }

        /// <inheritdoc/>
        public void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext context, Point mousePoint)
        {
            Point[] snapshot;
            // Interior test on the screen polygon; false when any point can't be projected to the
            // screen.
            IsMouseOver = TryGetPointsInScreenCoordinates(displayArea, context, out snapshot) && snapshot.IsInside(mousePoint);
            Lines.ForEach(x => x.UpdateMouseOverStatus(displayArea, context, mousePoint));
            Points.ForEach(x => x.UpdateMouseOverStatus(displayArea, context, mousePoint));
        }

        /// <inheritdoc/>
        public bool TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, Vector delta, bool clampToBorders)
        {
            var result = true;
            var newPoints = new Point[points.Length];

            // Captured only once per drag, on the first call after construction or ResetSelection.
            if (mouseDownPoints == null)
            {
                mouseDownPoints = new Point[points.Length];
                // TakeWhile stops at the first failed projection, so the count reaches four only
                // when all succeed.
                result = Points.TakeWhile((x, i) => x.TryGetScreenCoordinates(displayArea, context, out mouseDownPoints[i])).Count() == points.Length;
            }

            if (result)
            {
                // First pass with clamping, to see how far each point can actually go.
                result = Points.TakeWhile((x, i) => x.TryComputeScreenCoordinates(displayArea, context, mouseDownPoints[i] + delta, clampToBorders, out newPoints[i])).Count() == points.Length;

                if (result)
                {
                    // Picks the real displacement farthest from the requested one. For example, if
                    // (10, 0) was requested and the displacements are (10, 0), (10, 0), (4, 0) and
                    // (10, 0), (4, 0) is picked, so every point moves by the most restricted
                    // shift.
                    delta = newPoints.Zip(mouseDownPoints, (x, y) => x - y).OrderBy(x => (x - delta).LengthSquared).Last();
                    // Checks, without clamping, that every point can take that common shift.
                    result = Points.TakeWhile((x, i) => x.TryComputeScreenCoordinates(displayArea, context, mouseDownPoints[i] + delta, false, out newPoints[i])).Count() == points.Length;

                    if (result)
                    {
                        for (var i = 0; i < points.Length; i++)
                        {
                            // All points are committed even when one fails; the result is false if
                            // any fails.
                            result &= points[i].TrySetFromScreenCoordinates(displayArea, context, mouseDownPoints[i] + delta, true);
                        }
                    }
                }
            }

            return result;
        }

        /// <inheritdoc/>
        public void ResetSelection()
        {
            // Clearing the captured positions makes the next drag capture new ones.
            mouseDownPoints = null;
            IsSelected = false;
            Points.ForEach(x => x.IsSelected = false);
            Lines.ForEach(x => x.IsSelected = false);
        }

        private IEnumerable<ToolSegmentHandle> BuildHandles()
        {
            var list = new List<ToolSegmentHandle>();
            for (var i = 1; i < points.Length; i++)
            {
                // Segment i joins points[i - 1] to points[i], so Lines[0] starts at the first
                // point.
                list.Add(new ToolSegmentHandle(points[i - 1], points[i], 3));
            }

            // The closing segment runs from the last point back to the first.
            list.Add(new ToolSegmentHandle(points[points.Length - 1], points[0], 3));
            return list;
        }

        private bool TryGetPointsInScreenCoordinates(DisplayArea displayArea, IProjectionContext context, out Point[] points)
        {
            var tempPoints = new Point[this.points.Length];
            points = tempPoints;
            // All stops at the first failure; later entries of the array stay at (0, 0).
            return Points.Select((x, i) => x.TryGetScreenCoordinates(displayArea, context, out tempPoints[i])).All(x => x);
        }
    }
}
