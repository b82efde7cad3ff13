using System;
using System.Diagnostics;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A point in a tool
    /// </summary>
    public class ToolPoint : IToolPoint, IProjectedPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolPoint"/> class
        /// </summary>
        public ToolPoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolPoint"/> class
        /// </summary>
        /// <param name="point">A projected point</param>
        public ToolPoint([NotNull] IProjectedPoint point)
        {
            ArgumentChecking.IsNotNull(point, nameof(point));

            // The unclamped source point is copied, so a position outside the image survives the
            // copy.
            this.SourcePoint = point.GetInSourceCoordinates(false);
        }

        /// <summary>
        /// Occurs when the point changes
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// Gets or sets a value indicating whether the current tool point is a point on the border.
        /// </summary>
        public bool IsOnBorders { get; protected set; }

        /// <summary>
        /// Gets or sets the normalized point in display coordinates
        /// </summary>
        public NormalizedPoint SourcePoint { get; protected set; }

        /// <summary>
        /// Gets or sets the last initialized value for the source point
        /// </summary>
        public NormalizedPoint InitialPoint { get; set; }

        /// <summary>
        /// Sets the new point using source coordinates
        /// </summary>
        /// <param name="sourcePoint">the new point</param>
        public void SetFromSourceCoordinates(NormalizedPoint sourcePoint)
        {
            this.SourcePoint = sourcePoint;
            this.Changed?.Invoke();
        }

        /// <summary>
        /// Gets the normalized point in source coordinates
        /// </summary>
        /// <param name="clamped">A value indicating whether the returned point should be clamped</param>
        /// <returns>the normalized point</returns>
        public NormalizedPoint GetInSourceCoordinates(bool clamped = true)
        {
            if (!clamped)
            {
                return this.SourcePoint;
            }

            // Each axis is limited to [0, 1]; for example, (-0.2, 1.3) becomes (0, 1).
            NormalizedPoint clampedPoint = new NormalizedPoint(Math.Min(1, Math.Max(0, this.SourcePoint.X)), Math.Min(1, Math.Max(0, this.SourcePoint.Y)));

            return clampedPoint;
        }

        /// <summary>
        /// Computes the point in display absolute coordinates
        /// </summary>
        /// <param name="context">the display projection context, used to compute the coordinates</param>
        /// <param name="inputPoint">The input point</param>
        /// <param name="clamp">Wether the point should be clamped to image borders</param>
        /// <param name="outputPoint">The point in display absolute coordinates</param>
        /// <returns>Whether the conversion was possible.</returns>
        public bool TryComputeOutputAbsoluteCoordinates([NotNull] IProjectionContext context, System.Windows.Point inputPoint, bool clamp, out System.Windows.Point outputPoint)
        {
            ArgumentChecking.IsNotNull(context, nameof(context));

            // Output equals input, and the only change is the optional clamp to the context
            // corners. The method always returns true.
            outputPoint = inputPoint;
            if (clamp)
            {
                outputPoint.X = Math.Min(context.BottomRightCorner.X, Math.Max(context.TopLeftCorner.X, outputPoint.X));
                outputPoint.Y = Math.Min(context.BottomRightCorner.Y, Math.Max(context.TopLeftCorner.Y, outputPoint.Y));
            }

            return true;
        }

        /// <summary>
        /// Updates based on viewport high resolution coordinates.
        /// </summary>
        /// <param name="outputAbsoluteCoordinates">The output viewport absolute coordinates</param>
        /// <param name="context">The viewport projection context</param>
        /// <returns>Whether the update has been successful</returns>
        public bool TrySetFromOutputAbsoluteCoordinates(System.Windows.Point outputAbsoluteCoordinates, [NotNull] IProjectionContext context)
        {
            ArgumentChecking.IsNotNull(context, nameof(context));

            // Output coordinates are used unchanged as input coordinates.
            Point inputAbsoluteCoords = outputAbsoluteCoordinates;
            if (this.TrySetFromInputAbsoluteCoordinates(inputAbsoluteCoords, context))
            {
                Point computedReproducedOutputAbsoluteCoords;
                if (this.TryComputeOutputAbsoluteCoordinates(context, inputAbsoluteCoords, clamp: true, outputPoint: out computedReproducedOutputAbsoluteCoords))
                {
                    // This is checked only in debug builds. Comparing as float ignores differences
                    // below float precision. Because the reproduction is clamped, a point outside
                    // the corners trips the assertion in debug.
                    Debug.Assert((float)computedReproducedOutputAbsoluteCoords.X == (float)outputAbsoluteCoordinates.X && (float)computedReproducedOutputAbsoluteCoords.Y == (float)outputAbsoluteCoordinates.Y, "reproduced absolute coordinates should be the same as input absolute coordinates");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the point based on input absolute coordinates.
        /// </summary>
        /// <param name="inputAbsoluteCoordinates">The input absolute coordinates</param>
        /// <param name="context">The viewport projection context</param>
        /// <returns>Whether the update has been successful</returns>
        public bool TrySetFromInputAbsoluteCoordinates(System.Windows.Point inputAbsoluteCoordinates, [NotNull] IProjectionContext context)
        {
            ArgumentChecking.IsNotNull(context, nameof(context));

            // The point is normalized by the input image size, so (300, 150) on 600x300 gives
            // (0.5, 0.5). This method has no size guard, so a zero width or height gives
            // non-finite values.
            NormalizedPoint normalizedPoint = new NormalizedPoint(inputAbsoluteCoordinates.X / context.InputImageSize.Width, inputAbsoluteCoordinates.Y / context.InputImageSize.Height);
            this.SetFromSourceCoordinates(normalizedPoint);

            return true;
        }

        /// <summary>
        /// Gets the coordinates in input absolute coordinates
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <param name="clamped">A value indicating if a clamp must be performend</param>
        /// <param name="point">The point</param>
        /// <returns>Whether the retrieval is possible</returns>
        public bool TryGetInInputAbsoluteCoordinates([NotNull] IProjectionContext context, bool clamped, out Point point)
        {
            ArgumentChecking.IsNotNull(context, nameof(context));

            // When clamped is set, the normalized point is limited to [0, 1] before conversion.
            var absolutePoint = this.GetInSourceCoordinates(clamped).ToAbsolute(context.InputImageSize);
            point = new System.Windows.Point(absolutePoint.X, absolutePoint.Y);

            return true;
        }

        /// <summary>
        /// Gets the coordinates in output absolute coordinates
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <param name="clamped">A value indicating if a clamp must be performend</param>
        /// <param name="point">The point</param>
        /// <returns>Whether the retrieval is possible</returns>
        public bool TryGetInOutputAbsoluteCoordinates(IProjectionContext context, bool clamped, out Point point)
        {
            // A null context or a non-positive image size returns false with a default point.
            if (context != null && context.InputImageSize.Width > 0 && context.InputImageSize.Height > 0)
            {
                Point inputPoint;
                if (this.TryGetInInputAbsoluteCoordinates(context, clamped, out inputPoint))
                {
                    Point outputPoint;
                    if (this.TryComputeOutputAbsoluteCoordinates(context, inputPoint, clamped, out outputPoint))
                    {
                        point = outputPoint;
                        return true;
                    }
                }
            }

            point = default(Point);
            return false;
        }

        /// <summary>
        /// Checks if the point is located in the image
        /// </summary>
        /// <param name="context">Projection context</param>
        /// <returns>True if the point is located in the image</returns>
        public bool IsInImage(IProjectionContext context)
        {
            if (context != null && context.InputImageSize.Width > 0 && context.InputImageSize.Height > 0)
            {
                Point point;
                if (this.TryGetInOutputAbsoluteCoordinates(context, false, out point))
                {
                    // The comparisons are strict, so a point exactly on a corner line counts as
                    // outside. The point is unclamped here.
                    return point.X < context.BottomRightCorner.X && point.X > context.TopLeftCorner.X && point.Y < context.BottomRightCorner.Y && point.Y > context.TopLeftCorner.Y;
                }
            }

            return false;
        }
    }
}
