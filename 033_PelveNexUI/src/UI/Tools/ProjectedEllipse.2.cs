using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Coordinates;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.CorrectionEngine.Interfaces.Helper;
using PelveNex.Visualization.PrimitivePrimaryShapes;
using PostSharp.Patterns.Contracts;
using System;
using System.Diagnostics;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// An ellipse represented by:
    /// <para>  * A center point</para>
    /// <para>  * An ellipse-typed object containing the minor radius, the major radius and the angle</para>
    /// </summary>
    public class ProjectedEllipse : IProjectedEllipse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectedEllipse"/> class
        /// </summary>
        /// <param name="absoluteEllipse">The ellipse in image coordinates</param>
        /// <param name="zoomManager">The zoom manager</param>
        public ProjectedEllipse([NotNull] INormalizedEllipse absoluteEllipse, ZoomManager.ZoomManager zoomManager)
        {
            // The ellipse is read before anything is stored, so a null argument must be rejected
            // first.
            ArgumentChecking.IsNotNull(absoluteEllipse, nameof(absoluteEllipse));

            // Point A is the center, taken as it comes from the normalized ellipse with no
            // conversion.
            this.PointA = new ToolPoint();
            this.PointA.SetFromSourceCoordinates(new NormalizedPoint(absoluteEllipse.Center.X, absoluteEllipse.Center.Y));

            // The angle is in degrees and is converted to radians. Y moves up by
            // MinRadius·cos(angle) and X moves right by MaxRadius·sin(angle). With center (0.5,
            // 0.5), MinRadius 0.1, MaxRadius 0.2 and angle 0, point B is (0.5, 0.4); with angle 90
            // it is about (0.7, 0.5).
            double realMinorPoint = absoluteEllipse.Center.Y - (absoluteEllipse.MinRadius * Math.Cos((absoluteEllipse.Angle * Math.PI) / 180));
            double realMajorPoint = absoluteEllipse.Center.X + (absoluteEllipse.MaxRadius * Math.Sin((absoluteEllipse.Angle * Math.PI) / 180));
            var majorPt = new NormalizedPoint(realMajorPoint, realMinorPoint);

            this.PointB = new ToolPoint();
            this.PointB.SetFromSourceCoordinates(majorPt);
        }

        /// <summary>
        /// Gets the point A, center
        /// </summary>
        public IProjectedPoint PointA { get; }

        /// <summary>
        /// Gets the point B, major point
        /// </summary>
        public IProjectedPoint PointB { get; }

        /// <summary>
        /// Gets the area of the projected ellipse
        /// </summary>
        /// <param name="zoomManager">The zoom manager</param>
        /// <param name="context">The projection context</param>
        /// <returns>The area</returns>
        public double GetArea(ZoomManager.ZoomManager zoomManager, IProjectionContext context)
        {
            // Area is π · major · minor, with each radius multiplied by the display scale, which
            // defaults to 1 when unset. Radii 10 and 5 at scale 2 give π · 20 · 10 ≈ 628.3. The
            // area is 0 when the radius converter is unavailable.
            return this.ComputeMajorRadius(context) * zoomManager.DisplayScale.GetValueOrDefault(1.0) * this.ComputeMinorRadius(context) * zoomManager.DisplayScale.GetValueOrDefault(1.0) * Math.PI;
        }

        /// <summary>
        /// Gets the <see cref="IAbsoluteEllipse"/> (no skew)
        /// </summary>
        /// <param name="zoomManager">The <see cref="ZoomManager.ZoomManager"/></param>
        /// <param name="context">The <see cref="IProjectionContext"/></param>
        /// <param name="outputAbsoluteEllipse">The output <see cref="IAbsoluteEllipse"/></param>
        /// <returns>Whether the ellipse is in (partly in) the image</returns>
        public bool TryGetAbsoluteEllipse([NotNull] ZoomManager.ZoomManager zoomManager, [NotNull] IProjectionContext context, out IAbsoluteEllipse outputAbsoluteEllipse)
        {
            ArgumentChecking.IsNotNull(zoomManager, nameof(zoomManager));
            ArgumentChecking.IsNotNull(context, nameof(context));

            // Unclamped coordinates are used so that a point lying outside the image still gives
            // its true offset from the center.
            bool hasCenter = this.PointA.TryGetInInputAbsoluteCoordinates(context, false, out Point computedCenter);
            bool hasPointB = this.PointB.TryGetInInputAbsoluteCoordinates(context, false, out Point computedPointB);
            if (hasCenter && hasPointB)
            {
                var displayScale = zoomManager.DisplayScale.GetValueOrDefault(1.0);
                var imageSize = context.InputImageSize;
                // A zero-sized input image yields false with a null ellipse, even when both points
                // were read.
                if (imageSize.Width > 0 && imageSize.Height > 0)
                {
                    // Values are divided by the display scale and truncated to int. The last two
                    // arguments are twice the per-axis distance from the center to point B. Center
                    // (200, 100), B (260, 60) and scale 2 give (100, 50, 60, 40).
                    outputAbsoluteEllipse = new DxEllipse((int)(computedCenter.X / displayScale), (int)(computedCenter.Y / displayScale), (int)((Math.Abs(computedCenter.X - computedPointB.X) / displayScale) * 2.0), (int)((Math.Abs(computedCenter.Y - computedPointB.Y) / displayScale) * 2.0));
                    return true;
                }
            }

            // The out value must be assigned on every path, so it is null whenever false is
            // returned.
            outputAbsoluteEllipse = null;
            return false;
        }

        /// <summary>
        /// Moves the ellipse points using mouse coordinates
        /// </summary>
        /// <param name="displayArea">the display area</param>
        /// <param name="proj">the projection context, used to compute the coordinates</param>
        /// <param name="screenMousePoint">the current mouse position in screen coordinates</param>
        /// <param name="delta">the delta vector, in screen coordinates, from the mouse on the point.</param>
        /// <param name="clampToBorders">A value indicating whether the point coordinates will be clamped to borders</param>
        /// <returns>Whether the point can be moved</returns>
        public bool TryMoveFromScreenCoordinates(PelveNex.UI.UI.Viewing.Display.DisplayArea displayArea, IProjectionContext proj, System.Windows.Point screenMousePoint, System.Windows.Vector delta, bool clampToBorders)
        {
            // Both the current and the previous mouse positions are translated. The move is
            // therefore measured in output coordinates, not taken from the raw screen delta.
            var evaluatedOutputAbsoluteCoords = displayArea.TranslateScreenCoordinatesToOutputAbsoluteCoordinates(proj, screenMousePoint);
            var initialEvaluatedOutputAbsoluteCoords = displayArea.TranslateScreenCoordinatesToOutputAbsoluteCoordinates(proj, screenMousePoint - delta);
            var moveVector = evaluatedOutputAbsoluteCoords - initialEvaluatedOutputAbsoluteCoords;
            // Both translations must be non-null before moveVector.Value is read.
            if (evaluatedOutputAbsoluteCoords != null && initialEvaluatedOutputAbsoluteCoords != null &&
                this.PointA.TryGetInOutputAbsoluteCoordinates(proj, clampToBorders, out Point outputPointA) &&
                this.PointB.TryGetInOutputAbsoluteCoordinates(proj, clampToBorders, out Point outputPointB))
            {
                // Both points shift by the same vector, so the shape is kept. If setting B fails,
                // A has already moved.
                return this.PointA.TrySetFromOutputAbsoluteCoordinates(outputPointA + moveVector.Value, proj) &&
                       this.PointB.TrySetFromOutputAbsoluteCoordinates(outputPointB + moveVector.Value, proj);
            }

            return false;
        }

        /// <summary>
        /// Adjusts the ellipse's settings
        /// </summary>
        /// <param name="zoomManager">The zoom manager</param>
        /// <param name="context">The projection context</param>
        /// <param name="radiusA">The new radius A or null if not changed</param>
        /// <param name="radiusB">The new radius B or null if not changed</param>
        /// <param name="angle">the new angle. If not changed, use this.<see cref="PelveNex.Visualization.PrimitivePrimaryShapes.Ellipse.Angle"/></param>
        /// <returns>Whether the update has been successful</returns>
        public bool TryUpdateEllipseSettings([NotNull] ZoomManager.ZoomManager zoomManager, [NotNull] IProjectionContext context, double? radiusA, double? radiusB, double angle)
        {
            ArgumentChecking.IsNotNull(zoomManager, nameof(zoomManager));
            ArgumentChecking.IsNotNull(context, nameof(context));

            // Editing starts from the current ellipse, so any value that is not supplied keeps its
            // present size.
            if (this.TryGetAbsoluteEllipse(zoomManager, context, out IAbsoluteEllipse outputAbsoluteEllipse))
            {
                // The edits go to a clone, not to the ellipse returned above.
                var finalOutputAbsoluteEllipse = outputAbsoluteEllipse.Clone();

                // A null, zero or negative radius leaves the current value unchanged, whereas the
                // angle is always overwritten.
                if (radiusA.HasValue && radiusA.Value > 0)
                {
                    finalOutputAbsoluteEllipse.MinRadius = radiusA.Value;
                }

                if (radiusB.HasValue && radiusB.Value > 0)
                {
                    finalOutputAbsoluteEllipse.MaxRadius = radiusB.Value;
                }

                finalOutputAbsoluteEllipse.Angle = angle;
                // This is checked only in debug builds; release builds continue with the values as
                // they are.
                Debug.Assert(finalOutputAbsoluteEllipse.IsValid, "Ellipse settings not valid.");

                // The normalized center is scaled back by the input image size, so center (0.5,
                // 0.25) on a 400x200 image puts A at (200, 50).
                INormalizedEllipse etalonNormalized = context.CoordinatesConverter.GetNormalizedFromCoordinates(finalOutputAbsoluteEllipse);

                double angleRadians = (etalonNormalized.Angle * Math.PI) / 180;
                double pointBX = (etalonNormalized.Center.X + (etalonNormalized.MaxRadius * Math.Sin(angleRadians))) * context.InputImageSize.Width;
                double pointBY = (etalonNormalized.Center.Y - (etalonNormalized.MinRadius * Math.Cos(angleRadians))) * context.InputImageSize.Height;

                return this.PointA.TrySetFromOutputAbsoluteCoordinates(new System.Windows.Point(etalonNormalized.Center.X * context.InputImageSize.Width, etalonNormalized.Center.Y * context.InputImageSize.Height), context) &&
                  this.PointB.TrySetFromOutputAbsoluteCoordinates(new System.Windows.Point(pointBX, pointBY), context);
            }

            return false;
        }

        /// <summary>
        /// Computes the radius
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <param name="x">The point abscissa</param>
        /// <param name="y">The point ordinate</param>
        /// <returns>The radius</returns>
        protected double ComputeRadius(IProjectionContext context, double x, double y)
        {
            // When the context or any converter in the chain is missing, the result is 0 rather
            // than an exception.
            if (context != null && context.PointCoordinatesConverter != null && context.PointCoordinatesConverter.PointRadiusConverter != null)
            {
                return context.PointCoordinatesConverter.PointRadiusConverter.Compute(x, y);
            }

            return 0;
        }

        /// <summary>
        /// Computes the ellipse minor radius
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <returns>The minor radius</returns>
        private double ComputeMinorRadius(IProjectionContext context)
        {
            // Only Y values and the image height are used for the minor radius. A zero height
            // gives non-finite values.
            this.PointA.TryGetInInputAbsoluteCoordinates(context, false, out Point absoluteCenter);
            this.PointB.TryGetInInputAbsoluteCoordinates(context, false, out Point absoluteMinorPoint);
            Point normalizedCenter = new Point(this.PointA.GetInSourceCoordinates(true).X, absoluteCenter.Y / context.InputImageSize.Height);
            Point normalizedMinorPoint = new Point(normalizedCenter.X, absoluteMinorPoint.Y / context.InputImageSize.Height);

            return this.ComputeRadius(context, normalizedCenter.Y, normalizedMinorPoint.Y);
        }

        /// <summary>
        /// Computes the ellipse major radius
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <returns>The major radius</returns>
        private double ComputeMajorRadius(IProjectionContext context)
        {
            // Only X values and the image width are used for the major radius. A zero width gives
            // non-finite values.
            this.PointA.TryGetInInputAbsoluteCoordinates(context, false, out Point absoluteCenter);
            this.PointB.TryGetInInputAbsoluteCoordinates(context, false, out Point absoluteMajorPoint);
            Point normalizedCenter = new Point(absoluteCenter.X / context.InputImageSize.Width, this.PointA.GetInSourceCoordinates(true).Y);
            Point normalizedMajorPoint = new Point(absoluteMajorPoint.X / context.InputImageSize.Width, normalizedCenter.Y);

            return this.ComputeRadius(context, normalizedCenter.X, normalizedMajorPoint.X);
        }
    }
}
