/*
 * Adapts an IProjectedPoint to screen space through a DisplayArea. Reads ask the projected point
 * for its output absolute coordinates and convert them to screen coordinates. Writes and move
 * previews go the other way: they turn a screen point into image coordinates via the display
 * rectangle and zoom manager and hand that to the projected point. The clamp flag on a read is
 * passed to both stages, so a clamped read is limited by the projection and by the display area.
 */
namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Helpers;
    using PelveNex.UI.UI.Viewing.Display;
    using PostSharp.Patterns.Contracts;

    public class ToolPoint : IToolPoint
    {
        private readonly IProjectedPoint projectedPoint;

        public ToolPoint([NotNull]IProjectedPoint projectedPoint)
        {
            if (projectedPoint == null)
            {
                throw new ArgumentNullException("projectedPoint");
            }

            this.projectedPoint = projectedPoint;
        }

        public bool TryComputeScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point inputPoint, bool clamp, out Point outputPoint)  
        {
            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            // Previews where the point would land without changing it.
            Point imagePoint = this.ScreenToImage(displayArea, inputPoint, clamp);

            if (!this.projectedPoint.TryComputeOutputAbsoluteCoordinates(context, imagePoint, clamp, out outputPoint))
            {
                return false;
            }

            // The return trip to screen coordinates always clamps, whatever clamp was given for
            // the image stage.
            return displayArea.TryGetScreenCoordinates(outputPoint, true, out outputPoint);
        }

        public bool TrySetFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point screenCoordinates, bool clamp)  
        {
            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            Point imagePoint = this.ScreenToImage(displayArea, screenCoordinates, clamp);

            // Here the clamp flag applies only to the image-space conversion; it is not passed on
            // to the projected point.
            return this.projectedPoint.TrySetFromOutputAbsoluteCoordinates(imagePoint, context);
        }

        public bool TryGetScreenCoordinatesClampedToImage(DisplayArea displayArea, IProjectionContext context, out Point screenCoordinates)
        {
            return this.TryGetScreenCoordinates(displayArea, context, true, out screenCoordinates);
        }

        public bool TryGetScreenCoordinates(DisplayArea displayArea, IProjectionContext context, out Point screenCoordinates) 
        {
            return this.TryGetScreenCoordinates(displayArea, context, false, out screenCoordinates);
        }

        public bool IsInImage(IProjectionContext context)
        {
            return this.projectedPoint.IsInImage(context);
        }

        public NormalizedPoint GetInSourceCoordinates(bool clamped)
        {
            return this.projectedPoint.GetInSourceCoordinates(clamped);
        }

        private bool TryGetScreenCoordinates(DisplayArea displayArea, IProjectionContext context, bool clampToImage, out Point screenCoordinates)
        {
            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            // The same out variable holds output coordinates first and is then overwritten with
            // screen coordinates.
            if (!this.projectedPoint.TryGetInOutputAbsoluteCoordinates(context, clampToImage, out screenCoordinates))
            {
                return false;
            }

            return displayArea.TryGetScreenCoordinates(screenCoordinates, clampToImage, out screenCoordinates);
        }

        private Point ScreenToImage(DisplayArea displayArea, Point screenCoordinates, bool clamp)
        {
            // The screen point is made relative to DisplayRect first: with DisplayRect at (100,
            // 50), screen (130, 70) becomes (30, 20) before the zoom manager converts it. Point is
            // a struct passed by value, so the Offset does not touch the caller's point.
            Point imagePoint = default(Point);

            // Transform
            // Get point in coordinates of ImageHost
            screenCoordinates.Offset(-displayArea.DisplayRect.X, -displayArea.DisplayRect.Y);

            // Transform to image coordinates
            displayArea.ZoomManager.ScreenToImage(screenCoordinates, ref imagePoint);

            if (clamp)
            {
                // Clamping keeps each axis between 0 and the image size: with a width of 512, an X
                // of -5 becomes 0 and 600 becomes 512.
                imagePoint.X = MathHelper.Clamp(imagePoint.X, 0, displayArea.ZoomManager.ImageSize.Width);
                imagePoint.Y = MathHelper.Clamp(imagePoint.Y, 0, displayArea.ZoomManager.ImageSize.Height);
            }

            return imagePoint;
        }
    }
}
