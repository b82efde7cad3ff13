/*
 * Adds hover and selection state to an IToolPoint. Hover is decided by the distance from the mouse
 * to the point's screen position, and each coordinate read, preview and write is passed straight
 * to the wrapped point. The flags are plain settable properties, so owners such as ToolLineHandle
 * can also set them.
 */
namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.UI.UI.Viewing.Display;
    using PostSharp.Patterns.Contracts;

    public class ToolPointHandle : IToolPointHandle
    {
        private readonly IToolPoint toolPoint;
        /// <summary>
        /// Hover radius in screen units; the constructor rejects zero or negative values.
        /// </summary>
        private readonly double radius;

        public ToolPointHandle([NotNull]IToolPoint toolPoint, double radius)
        {
            if (toolPoint == null)
            {
                throw new ArgumentNullException("toolPoint");
            }

            if (radius <= 0.0)
            {
                throw new ArgumentOutOfRangeException("radius");
            }

            this.toolPoint = toolPoint;
            this.radius = radius;
        }

        public IToolPoint ToolPoint
        {
            get
            {
                return this.toolPoint;
            }
        }

        public double Radius
        {
            get
            {
                return this.radius;
            }
        }

        public bool IsMouseOver { get; set; }

        public bool IsSelected { get; set; }

        public bool IsInImage(IProjectionContext context)
        {
            return this.toolPoint.IsInImage(context);
        }

        public NormalizedPoint GetInSourceCoordinates(bool clamped)
        {
            return this.toolPoint.GetInSourceCoordinates(clamped);
        }

        public void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext context, Point mousePoint)
        {
            Point point;

            // Uses the unclamped screen point and an inclusive test: with radius 5, point (10, 10)
            // and mouse (13, 14) are exactly 5 apart and count as hovered. A point that cannot be
            // projected is never hovered.
            this.IsMouseOver = this.toolPoint.TryGetScreenCoordinates(displayArea, context, out point) &&
                               ((point - mousePoint).Length <= this.radius);
        }

        public bool TryGetScreenCoordinates(DisplayArea displayArea, IProjectionContext context, out Point point)
        {
            return this.toolPoint.TryGetScreenCoordinates(displayArea, context, out point);
        }

        public bool TryGetScreenCoordinatesClampedToImage(DisplayArea displayArea, IProjectionContext context, out Point point)
        {
            return this.toolPoint.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point);
        }

        public bool TryComputeScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, bool clamp, out Point newPoint)
        {
            return this.toolPoint.TryComputeScreenCoordinates(displayArea, context, point, clamp, out newPoint);
        }

        public bool TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, Vector delta, bool clampToBorders)
        {
            // A single point moves straight to the mouse position; delta is not used, unlike the
            // line handle, which offsets its endpoints by it.
            return this.TrySetFromScreenCoordinates(displayArea, context, point, clampToBorders);
        }

        public bool TrySetFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, bool clamp)
        {
            return this.toolPoint.TrySetFromScreenCoordinates(displayArea, context, point, clamp);
        }
    }
}
