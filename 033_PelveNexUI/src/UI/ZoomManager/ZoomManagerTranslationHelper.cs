/*
 * Pans a ZoomManager's view by mouse drag. SetInitialPosition records the starting cursor point,
 * and each SetCursorPosition then moves the manager's point of interest against the cursor motion,
 * converting through screen coordinates. EndOperation or Dispose detaches the manager, after which
 * cursor updates do nothing. Updates made before SetInitialPosition are also ignored.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace PelveNex.UI.UI.ZoomManager
{
    public class ZoomManagerTranslationHelper : IZoomManagerHelper, IZoomManagerCursorOperation, IDisposable
    {
        private bool hasInitalPosition = false;
        System.Drawing.Point previousPosition;

        public ZoomManagerTranslationHelper(PelveNex.UI.UI.ZoomManager.ZoomManager manager)
        {
            // Null is rejected here. The null check in SetCursorPosition handles detachment after
            // EndOperation.
            if (manager == null) throw new ArgumentException();

            AttachedManager = manager;
        }

        public ZoomManager AttachedManager { get; private set; }

        public void Dispose()
        {
            EndOperation();
        }

        public void SetCursorPosition(System.Drawing.Point newPosition)
        {
            if (AttachedManager == null)
                return;

            if (!hasInitalPosition)
                return;
            var screenPointOfInterest = new System.Windows.Point();

            AttachedManager.ImageToScreen(AttachedManager.PointOfInterest, ref screenPointOfInterest);

            double deltaX = newPosition.X - previousPosition.X;
            double deltaY = newPosition.Y - previousPosition.Y;

            if (deltaX != 0 || deltaY != 0)
            {
                // Subtracting makes the image follow the cursor. If the cursor moves 5 px right,
                // the point of interest moves 5 screen px left, so the content slides right.
                screenPointOfInterest.X -= deltaX;
                screenPointOfInterest.Y -= deltaY;

                System.Windows.Point pointOfInterest = new System.Windows.Point();

                AttachedManager.ScreenToImage(screenPointOfInterest, ref pointOfInterest);

                // previousPosition advances only when the manager accepts the point. A rejected
                // move is therefore carried into the next delta.
                if (AttachedManager.SetPointOfInterest(pointOfInterest))
                {
                    previousPosition = newPosition;
                }
            }
        }

        public void SetInitialPosition(System.Drawing.Point initialPosition)
        {
            previousPosition = initialPosition;
            hasInitalPosition = true;
        }

        public void EndOperation()
        {
            AttachedManager = null;
        }
    }
}
