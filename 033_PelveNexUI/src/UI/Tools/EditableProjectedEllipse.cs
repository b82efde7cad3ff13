using System;
using System.Windows;
using PelveNex.GPU;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.CorrectionEngine.Ellipse;
using PelveNex.UI.UI.Viewing.Display;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// Outer editable ellipse derived from an inner ellipse. Its radii are the inner radii times
    /// per-axis factors, recomputed from the image size and the current projection.
    /// </summary>
    public class EditableProjectedEllipse : IProjectedEllipse
    {

        /// <summary>
        /// The factor to apply on the minor and major axis to create the outer ellipse.
        /// </summary>
        internal const double OuterEllipseFactor = 1.75;

        /// <summary>
        /// The minimum absolute length between the internal ellipse and the external ellipse for radiusA and radiusB
        /// </summary>
        private const double MinAbsoluteRadius = 40;

        /// <summary>
        /// The minimum absolute ellipse size for the smallest ellipse.
        /// </summary>
        private const double InnerEllipseMinAbsoluteSize = 1;

        /// <summary>
        /// The inner ellipse used to compute the editable ellipses A and B points on RadiusA and RadiusB.
        /// </summary>
        private readonly IProjectedEllipse innerEllipse;

        /// <summary>
        /// The minimum absolute radius to use to calculate the editable point.
        /// </summary>
        private readonly double minAbsoluteRadius;

        public EditableProjectedEllipse([NotNull]IProjectedEllipse innerEllipse, [NotNull]ZoomManager.ZoomManager zoomManager)
        {
            this.innerEllipse = innerEllipse;
            PointA = new ProjectedEllipsePoint(this, zoomManager, true);
            PointB = new ProjectedEllipsePoint(this, zoomManager, false);
            RadiusAFactor = OuterEllipseFactor;
            RadiusBFactor = OuterEllipseFactor;
            minAbsoluteRadius = MinAbsoluteRadius;
            // Scales the minimum gap by image size, capped at 1. For example, a 1000-pixel short
            // side gives 0.5, so the gap is 20.
            var diagonalMin = Math.Min(zoomManager.ImageSize.Width, zoomManager.ImageSize.Height) / 2000;
            this.minAbsoluteRadius *= Math.Min(diagonalMin, 1);
        }

        #region Properties

        /// <summary>
        /// Gets the editable pointA
        /// </summary>
        public IProjectedPoint PointA { get; }

        /// <summary>
        /// Gets the editable point B
        /// </summary>
        public IProjectedPoint PointB { get; }

        #endregion Properties

        #region Internal properties

        /// <summary>
        /// Gets the RadiusA factor used to scale the radiusA for the editable ellipse.
        /// </summary>
        internal double RadiusAFactor { get; private set; }

        /// <summary>
        /// Gets the Radius B factor used to scale the radiusB for the editable ellipse.
        /// </summary>
        internal double RadiusBFactor { get; private set; }

        #endregion Internal properties

        /// <summary>
        /// Calculates the outer ellipse area to define editable point A and B.
        /// </summary>
        /// <param name="zoomManager">The current zoom manager.</param>
        /// <param name="projectionContext">The current projection context to project the ellipse on the image.</param>
        public void CalculateEditableNormalizedEllipse(ZoomManager.ZoomManager zoomManager, IProjectionContext projectionContext)
        {
            IAbsoluteEllipse ellipse;

            if (innerEllipse.TryGetAbsoluteEllipse(zoomManager, projectionContext, out ellipse))
            {
                // Clamped to at least 1 so the factor division below never divides by zero.
                var innerRadiusA = Math.Max(ellipse.RadiusA, InnerEllipseMinAbsoluteSize);
                var innerRadiusB = Math.Max(ellipse.RadiusB, InnerEllipseMinAbsoluteSize);

                var requestedOuterRadiusA = innerRadiusA * OuterEllipseFactor;
                var requestedOuterRadiusB = innerRadiusB * OuterEllipseFactor;

                // For example, inner 10 and gap 40: max(17.5, 10 + 40) = 50, so the factor is
                // 5.
                requestedOuterRadiusA = Math.Max(requestedOuterRadiusA, innerRadiusA + minAbsoluteRadius);
                requestedOuterRadiusB = Math.Max(requestedOuterRadiusB, innerRadiusB + minAbsoluteRadius);

                RadiusAFactor = requestedOuterRadiusA / innerRadiusA;
                RadiusBFactor = requestedOuterRadiusB / innerRadiusB;
            }
        }

        /// <summary>
        /// Gets the area of the ellipse.
        /// </summary>
        /// <param name="zoomManager">The current zoom manager.</param>
        /// <param name="context">The current projection context to project the ellipse on the image</param>
        public double GetArea(ZoomManager.ZoomManager zoomManager, IProjectionContext context)
        {
            return innerEllipse.GetArea(zoomManager, context);
        }

        public bool TryGetAbsoluteEllipse(ZoomManager.ZoomManager zoomManager, IProjectionContext context, out IAbsoluteEllipse outputAbsoluteEllipse)
        {
            if (innerEllipse.TryGetAbsoluteEllipse(zoomManager, context, out outputAbsoluteEllipse))
            {
                // The inner ellipse is produced fresh by the call above and then widened in place.
                outputAbsoluteEllipse.RadiusA *= RadiusAFactor;
                outputAbsoluteEllipse.RadiusB *= RadiusBFactor;

                return true;
            }

            // Callers get null on failure, not a partial result.
            outputAbsoluteEllipse = null;

            return false;
        }

        public bool TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point screenMousePoint, Vector delta, bool clampToBorders)
        {
            return innerEllipse.TryMoveFromScreenCoordinates(displayArea, context, screenMousePoint, delta, clampToBorders);
        }

        /// <summary>
        /// Incoming radii are outer radii. Dividing by the current factors converts them back to
        /// inner radii before updating the inner ellipse.
        /// </summary>
        public bool TryUpdateEllipseSettings(ZoomManager.ZoomManager zoomManager, IProjectionContext context, double? radiusA, double? radiusB, double angle)
        {
            double? newInnerRadiusA = null;
            double? newInnerRadiusB = null;

            IAbsoluteEllipse absoluteEllipse;
            // Without a projectable ellipse, nothing is changed and false is returned.
            if (!TryGetAbsoluteEllipse(zoomManager, context, out absoluteEllipse))
            {
                return false;
            }

            if (radiusA.HasValue)
            {
                if (RadiusAFactor < this.minAbsoluteRadius + 1 || radiusA.Value > absoluteEllipse.RadiusA)
                {
                    newInnerRadiusA = radiusA.Value / this.RadiusAFactor;
                }
            }

            if (radiusB.HasValue)
            {
                if (RadiusBFactor < this.minAbsoluteRadius + 1 || radiusB.Value > absoluteEllipse.RadiusB)
                {
                    newInnerRadiusB = radiusB.Value / this.RadiusBFactor;
                }
            }

            // A null radius leaves that axis of the inner ellipse unchanged; the angle is always
            // passed on.
            return innerEllipse.TryUpdateEllipseSettings(zoomManager, context, newInnerRadiusA, newInnerRadiusB, angle);
        }
    }
}
