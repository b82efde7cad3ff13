namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using LandeZa.OpticsPro.DopCommon.Extensions;
    using PelveNex.Extensions;
    using PelveNex.GPU;
    using PelveNex.Logger.Extension;
    using PelveNex.UI.UI.Viewing.Display;

    /// <summary>
    /// The polygon control
    /// </summary>
    public class PolygonControl
    {
        private const float DefaultLineWidth = 1f;
        /// <summary>
        /// The sequence is held as given and enumerated again on every Draw and GetArea call, so
        /// changes to a live sequence show up on the next call.
        /// </summary>
        private readonly IEnumerable<ToolLineHandle> toolLineHandles;

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonControl"/> class.
        /// </summary>
        /// <param name="toolLineHandles">The tool line handles.</param>
        /// <exception cref="ArgumentNullException">toolLineHandles is null.</exception>
        public PolygonControl([PostSharp.Patterns.Contracts.NotNull] IEnumerable<ToolLineHandle> toolLineHandles)
        {
            this.toolLineHandles = toolLineHandles;
        }

        /// <summary>
        /// Gets or sets the pattern.
        /// </summary>
        /// <value>The pattern.</value>
        public uint Pattern { get; set; }

        /// <summary>
        /// Gets or sets the pattern scale.
        /// </summary>
        /// <value>The pattern scale.</value>
        public float PatternScale { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        public Color Color { get; set; }

        /// <summary>
        /// Gets the area.
        /// </summary>
        /// <param name="displayArea">The display area.</param>
        /// <param name="context">The context.</param>
        /// <returns>The area.</returns>
        public double GetArea(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            Point[] points;
            if (this.TryGetPointsInScreenCoordinates(displayArea, context, out points))
            {
                return points.GetArea();
            }
            else
            {
                // double.MinValue marks that some vertex could not be projected. It is smaller
                // than any real area.
                return double.MinValue;
            }
        }

        /// <summary>
        /// Draws the specified GPU.
        /// </summary>
        /// <param name="gpuConnection">The GPU.</param>
        /// <param name="displayArea">The display area.</param>
        /// <param name="context">The context.</param>
        /// <exception cref="ArgumentNullException">gpuConnection is null.</exception>
        /// <exception cref="ArgumentNullException">displayArea is null.</exception>
        /// <exception cref="ArgumentNullException">context is null.</exception>
        public void Draw([PostSharp.Patterns.Contracts.NotNull] Connection gpuConnection, [PostSharp.Patterns.Contracts.NotNull] DisplayArea displayArea, [PostSharp.Patterns.Contracts.NotNull] LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            if (context.InputImageSize.IsEmpty())
                return;

            // Get the clipping rectangle of the display area
            Rect area = new Rect(displayArea.DisplayRect.TopLeft, new Size((float)Math.Ceiling(displayArea.DisplayRect.Width), (float)Math.Ceiling(displayArea.DisplayRect.Height)));
            // The display rectangle, with its size rounded up, is cut down to the clipped draw
            // rectangle.
            Rect2D drawRectangle = displayArea.GetClippedDrawRectangle();
            area.Intersect(drawRectangle.ToRect());
            // The origin is rounded up and the size grows by two pixels before rounding. Example:
            // X 10.2 and width 99.5 give X 11 and width 102.
            Rect2D clippingRectangle = new Rect2D((float)Math.Ceiling(area.X), (float)Math.Ceiling(area.Y), (float)Math.Ceiling(area.Width + 2), (float)Math.Ceiling(area.Height + 2));

            Point[] points;

            if (this.TryGetPointsInScreenCoordinates(displayArea, context, out points))
            {
                // Vertices snap to whole pixels before drawing.
                points = points.Round().ToArray();

                for (int i = 0; i < points.Length; i++)
                {
                    Vector2D start = new Vector2D(points[i]);
                    // The modulo joins the last vertex back to the first, closing the outline. A
                    // single vertex yields one zero-length line, and no vertices draws nothing.
                    Vector2D end = new Vector2D(points[(i + 1) % points.Length]);

                    // A failed line is only logged, and the remaining lines are still drawn.
                    if (!gpuConnection.DrawLineClipped(start, end, DefaultLineWidth, this.Color, this.Pattern, this.PatternScale, clippingRectangle))
                    {
                        PelveNex.Logger.Extension.Log.Helper.Image().Debug("PolygonControl::Draw - Drawing lines failed");
                    }
                }
            }
        }

        /// <summary>
        /// Tries the get points in screen coordinates.
        /// </summary>
        /// <param name="displayArea">The display area.</param>
        /// <param name="context">The context.</param>
        /// <param name="points">The points.</param>
        /// <returns><c>true</c> if all points succeed to get coordinates; otherwise, <c>false</c>.</returns>
        private bool TryGetPointsInScreenCoordinates(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext context, out Point[] points)
        {
            // Adjacent lines share end handles. Distinct keeps each handle once, so four lines
            // around a quadrangle give four vertices, not eight.
            var handles = this.toolLineHandles
                            .SelectMany(x => new[] { x.PointHandle1, x.PointHandle2 })
                            .Distinct()
                            .ToArray();

            var tempPoints = new Point[handles.Length];

            // All stops at the first handle that fails. The remaining entries keep default(Point),
            // and the method returns false.
            var result = handles.Select((x, i) => x.TryGetScreenCoordinates(displayArea, context, out tempPoints[i])).All(x => x);

            // The caller receives a copy of the filled array.
            points = tempPoints.ToArray();
            return result;
        }
    }
}
