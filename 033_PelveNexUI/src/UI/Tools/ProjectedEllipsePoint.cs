namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using LandeZa.OpticsPro.DopCommon;
    using PelveNex.CorrectionEngine.Interfaces;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;
    using PelveNex.Extensions;
    using PelveNex.UI.UI.ZoomManager;

    /// <summary>
    /// Describes a point of a <see cref="IProjectedEllipse"/>
    /// placed at the end of one of its radii.
    /// </summary>
    public class ProjectedEllipsePoint : IProjectedPoint
    {
        private readonly IProjectedEllipse projectedEllipse;
        private readonly ZoomManager zoomManager;
        private readonly bool isRadiusA;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectedEllipsePoint"/> class.
        /// </summary>
        /// <param name="projectedEllipse">
        /// The projected ellipse.
        /// </param>
        /// <param name="zoomManager">
        /// The zoom manager.
        /// </param>
        /// <param name="isRadiusA">
        /// If equal to <c>true</c>, the point matches with radius A of the ellipse,
        /// otherwise <c>false</c>
        /// </param>
        public ProjectedEllipsePoint([PostSharp.Patterns.Contracts.NotNull] IProjectedEllipse projectedEllipse, ZoomManager zoomManager, bool isRadiusA)
        {
            this.projectedEllipse = projectedEllipse;
            this.zoomManager = zoomManager;
            this.isRadiusA = isRadiusA;
        }

        /// <inheritdoc />
        public event Action Changed;

        /// <inheritdoc />
        public void SetFromSourceCoordinates(NormalizedPoint sourcePoint)
        {
            // This point works only in output absolute coordinates. Source and input coordinates
            // and IsInImage all throw NotSupportedException.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public NormalizedPoint GetInSourceCoordinates(bool clamped)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public bool TryComputeOutputAbsoluteCoordinates(LandeZa.OpticsPro.Interfaces.IProjectionContext context, Point inputPoint, bool clamp, out Point outputPoint)
        {
            IAbsoluteEllipse absoluteEllipse;
            // The result is the handle position of an ellipse whose chosen radius has been rotated
            // and stretched toward inputPoint.
            if (this.TryGetAbsoluteEllipse(context, inputPoint, out absoluteEllipse))
            {
                outputPoint = this.GetPosition(absoluteEllipse);
                return true;
            }
            else
            {
                // On failure the output is the origin point.
                outputPoint = new Point();
                return false;
            }
        }

        /// <inheritdoc />
        public bool TrySetFromOutputAbsoluteCoordinates(Point outputAbsoluteCoordinates, LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            IAbsoluteEllipse absoluteEllipse;
            if (this.TryGetAbsoluteEllipse(context, outputAbsoluteCoordinates, out absoluteEllipse))
            {
                if (this.isRadiusA)
                {
                    // Only the dragged radius is passed; the other radius goes in as null. The
                    // angle always comes from the drag.
                    this.projectedEllipse.TryUpdateEllipseSettings(this.zoomManager, context, absoluteEllipse.RadiusA, null, absoluteEllipse.Angle);
                }
                else
                {
                    this.projectedEllipse.TryUpdateEllipseSettings(this.zoomManager, context, null, absoluteEllipse.RadiusB, absoluteEllipse.Angle);
                }

                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public bool TrySetFromInputAbsoluteCoordinates(Point inputAbsoluteCoordinates, LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public bool TryGetInInputAbsoluteCoordinates(LandeZa.OpticsPro.Interfaces.IProjectionContext context, bool clamped, out Point point)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public bool TryGetInOutputAbsoluteCoordinates(LandeZa.OpticsPro.Interfaces.IProjectionContext context, bool clamped, out Point point)
        {
            IAbsoluteEllipse absoluteEllipse;
            // Unlike the two methods above, this reads the ellipse as it is, with no rotation or
            // radius change.
            if (this.projectedEllipse.TryGetAbsoluteEllipse(this.zoomManager, context, out absoluteEllipse))
            {
                point = this.GetPosition(absoluteEllipse);
                return true;
            }
            else
            {
                point = default(Point);
                return false;
            }
        }

        /// <inheritdoc />
        public bool IsInImage(LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            throw new NotSupportedException();
        }

        private Point GetPosition(IAbsoluteEllipse absoluteEllipse)
        {
            Point center;
            Point pointA;
            Point pointB;

            var angle = absoluteEllipse.Angle;
            // Angle is passed through a local copy, so anything GetPoints writes to it never
            // reaches absoluteEllipse.Angle.
            absoluteEllipse.GetPoints(ref angle, out center, out pointA, out pointB);

            // Radius A uses the second point GetPoints returns, and radius B uses the third.
            return this.isRadiusA ? pointA : pointB;
        }

        /// <summary>
        /// Calculates the angle between the X axe (or Y if <see cref="isRadiusA"/> is false) and the radius of the ellipse
        /// </summary>
        /// <param name="center">Center of the ellipse</param>
        /// <param name="newPosition">The position correspondong to the radius of the ellipse</param>
        /// <returns>The angle between the X axe (or Y if <see cref="isRadiusA"/> is false) and the radius of the ellipse (in radians)</returns>
        private double CalculateNewRotation(Point center, Point newPosition)
        {
            // The reference axis is X for radius A and Y for radius B. Vector.AngleBetween returns
            // signed degrees between -180 and 180, which are converted here to radians. Example:
            // for radius B, with newPosition straight along +X from the center, the angle is -90
            // degrees, or -π/2.
            var referenceAxis = this.isRadiusA ? new Vector(1, 0) : new Vector(0, 1);
            var radiusVector = newPosition - center;
            return Vector.AngleBetween(referenceAxis, radiusVector) * Math.PI / 180;
        }

        /// <summary>
        /// Computes a new ellipse that matched the data of projectedEllipse but with a new rotation defined by a new position
        /// </summary>
        /// <param name="context">The projection context</param>
        /// <param name="newPosition">The new position that determined the new rotation of the ellipse</param>
        /// <param name="absoluteEllipse">The output new ellipse</param>
        /// <returns>true if a new ellipse if correctly computed, false if something went wrong</returns>
        private bool TryGetAbsoluteEllipse(LandeZa.OpticsPro.Interfaces.IProjectionContext context, Point newPosition, out IAbsoluteEllipse absoluteEllipse)
        {
            if (this.projectedEllipse.TryGetAbsoluteEllipse(this.zoomManager, context, out absoluteEllipse))
            {
                // The rotation and the dragged radius both come from the vector from the center to
                // newPosition. Example: center (100,100), newPosition (103,104) and radius A give
                // a length of 5 and an angle of about 53.13 degrees, or 0.927 radians. A position
                // on the center gives a zero radius.
                var rotation = this.CalculateNewRotation(absoluteEllipse.Center, newPosition);
                absoluteEllipse.Angle = rotation;

                if (this.isRadiusA)
                {
                    absoluteEllipse.RadiusA = (newPosition - absoluteEllipse.Center).Length;
                }
                else
                {
                    absoluteEllipse.RadiusB = (newPosition - absoluteEllipse.Center).Length;
                }

                return true;
            }

            return false;
        }
    }
}
