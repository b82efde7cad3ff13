namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    using LandeZa.OpticsPro.DopCommon;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;
    using PelveNex.Extensions;
    using PelveNex.GPU;
    using PelveNex.UI.Extensions;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.ZoomManager;

    /// <summary>
    /// Displays an ellipse
    /// </summary>
    public class EllipseControl : IToolControl, IDisposable
    {
        // contants

        internal const float DefaultLineWidth = 1f;
        /// <summary>
        /// This is the number of samples passed to DrawEllipse when outlining the ellipse.
        /// </summary>
        internal const int SampleCount = 40;

        /// <summary>
        /// The idle colour has alpha 0x99 (153 of 255, about 60%). The hover colour below is the
        /// same grey, fully opaque.
        /// </summary>
        private static readonly Color InnerColor = (Color)ColorConverter.ConvertFromString("#99DBDBDB");
        private static readonly Color InnerColorOver = (Color)ColorConverter.ConvertFromString("#FFDBDBDB");

        // attributes

        private IProjectedEllipse ellipse;

        // constructors

        /// <summary>Initializes a new instance of the <see cref="EllipseControl" /> class.</summary>
        /// <param name="ellipse">The ellipse.</param>
        public EllipseControl([PostSharp.Patterns.Contracts.NotNull] IProjectedEllipse ellipse)
            : base()
        {
            this.ellipse = ellipse;
        }

        /// <summary>
        /// Occurs when an element is deleted.
        /// </summary>
        public virtual event Action<IToolControl> Deleted;

        /// <inheritdoc />
        public bool IsSelected { get; set; } = false;

        /// <inheritdoc />
        public bool IsRemovable { get; set; } = false;

        /// <inheritdoc />
        public bool IsMouseOver { get; set; } = false;

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing,
        /// or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Do nothing
        }

        /// <inheritdoc />
        public double GetArea(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext projectionContext)
        {
            return this.ellipse.GetArea(displayArea.ZoomManager, projectionContext);
        }

        /// <summary>
        /// Gets the position of the mouse using stored data.
        /// </summary>
        /// <returns>
        /// <see cref="Position.Inside"/> if the mouse is over the ellipse; otherwise, <see cref="Position.Outside"/>.
        /// </returns>
        public Position GetMouseOverPosition()
        {
            // This reports the hover state stored by the last UpdateMouseOverStatus; nothing is
            // recomputed here.
            if (this.IsMouseOver)
                return Position.Inside;

            return Position.Outside;
        }

        /// <inheritdoc />
        public IToolHandle GetMouseOverHandle()
        {
            return null;
        }

        /// <inheritdoc />
        public IToolHandle GetSelectedHandle()
        {
            return null;
        }

        /// <inheritdoc />
        public void UpdateMouseOverStatus(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext context, Point mousePoint)
        {
            IAbsoluteEllipse absoluteEllipse;
            // When the absolute ellipse cannot be computed, IsMouseOver keeps its previous value.
            if (this.ellipse.TryGetAbsoluteEllipse(displayArea.ZoomManager, context, out absoluteEllipse))
            {
                // Get the position of the center of the ellipse on screen
                Point ellipseScreenCenter;
                if (displayArea.TryGetScreenCoordinates(absoluteEllipse.Center, false, out ellipseScreenCenter))
                {
                    // The cheap circle test runs first. The exact ellipse test below only refines
                    // a positive result.
                    this.IsMouseOver = FastHitTest(absoluteEllipse, ellipseScreenCenter, displayArea.ZoomManager, mousePoint);
                }

                if (this.IsMouseOver)
                {
                    this.IsMouseOver = AccurateHitTest(absoluteEllipse, ellipseScreenCenter, displayArea.ZoomManager, mousePoint);
                }
            }
        }

        /// <inheritdoc />
        public void Draw(Connection gpuConnection, DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            // Nothing is drawn while the input image has no size.
            if (context.InputImageSize.IsEmpty())
                return;

            IAbsoluteEllipse absoluteEllipse;

            if (this.ellipse.TryGetAbsoluteEllipse(displayArea.ZoomManager, context, out absoluteEllipse))
            {
                var color = this.IsMouseOver ? InnerColorOver : InnerColor;
                gpuConnection.DrawEllipse(absoluteEllipse, displayArea, SampleCount, 0.5f, color);
            }
        }

        /// <inheritdoc />
        public void UpdateMouseDownStatus(Point mousePoint)
        {
        }

        /// <inheritdoc />
        public void UpdateMouseUpStatus(Point mousePoint)
        {
        }

        /// <inheritdoc />
        public void ResetSelection()
        {
        }

        /// <summary>
        /// Updates <see cref="ellipse"/>
        /// </summary>
        /// <param name="newEllipse">The new value for <see cref="ellipse"/></param>
        public void Update([PostSharp.Patterns.Contracts.NotNull] IProjectedEllipse newEllipse)
        {
            // The new ellipse is used from the next hit test or draw on.
            this.ellipse = newEllipse;
        }

        /// <inheritdoc />
        public void TryMoveFromScreenCoordinates(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext projectionContext, Point point, Vector delta, bool clampToBorders)
        {
        }

        /// <summary>
        /// Simple hit test, on circle which radius is maximum of vertical and horizontal ellipse radius.
        /// This assumption is made for performance reason.
        /// </summary>
        /// <param name="absoluteEllipse">The ellipse on which the hit test occurs</param>
        /// <param name="ellipseScreenCenter">Center of the ellipse in screen position</param>
        /// <param name="zoomManager">contains the scale factor to get the ellipse size in screen scale</param>
        /// <param name="mousePoint">The location of the mouse</param>
        /// <returns>false if the point is outside of the circle; otherwise, true.</returns>
        internal static bool FastHitTest(IAbsoluteEllipse absoluteEllipse, Point ellipseScreenCenter, ZoomManager zoomManager, Point mousePoint)
        {
            // The circle's radius is the larger of the two screen radii, so the circle contains
            // the whole ellipse at any rotation. It therefore never rejects a point the accurate
            // test would accept. Example: RadiusA 10, RadiusB 4 and ScaleFactor 2 give a 20-pixel
            // circle. A point exactly on the circle counts as outside.
            return Math.Abs((ellipseScreenCenter - mousePoint).Length) < Math.Max(absoluteEllipse.RadiusA * zoomManager.ScaleFactor, absoluteEllipse.RadiusB * zoomManager.ScaleFactor);
        }

        /// <summary>
        /// Accurate hit test on an ellipse
        /// </summary>
        /// <param name="absoluteEllipse">The ellipse on which the hit test occurs</param>
        /// <param name="ellipseScreenCenter">Center of the ellipse in screen position</param>
        /// <param name="zoomManager">contains the scale factor to get the ellipse size in screen scale</param>
        /// <param name="mousePoint">The location of the mouse</param>
        /// <returns>true if the mouse is on the ellipse; otherwise, false</returns>
        internal static bool AccurateHitTest(IAbsoluteEllipse absoluteEllipse, Point ellipseScreenCenter, ZoomManager zoomManager, Point mousePoint)
        {
            // Angle is in radians, but RotateTransform takes degrees. The negated angle undoes the
            // ellipse rotation, and the view orientation, in degrees, is added; the rotation is
            // about the screen center. Example: Angle π/2 with Orientation 0 rotates the mouse
            // point by -90 degrees.
            var rotateEllipse = new RotateTransform(-180 * absoluteEllipse.Angle / Math.PI + zoomManager.Orientation, ellipseScreenCenter.X, ellipseScreenCenter.Y);
            var rotatedPoint = rotateEllipse.Transform(mousePoint);

            // We put the ellipse center on the origen and we scale it to value 1
            rotatedPoint.Offset(-ellipseScreenCenter.X, -ellipseScreenCenter.Y);
            // Dividing by the screen radii maps the ellipse onto the unit circle. Example: with
            // RadiusA 10 and ScaleFactor 2, a point 10 pixels out along that axis lands at 0.5,
            // which is inside. A zero radius gives an infinite scale.
            rotatedPoint = rotatedPoint.Scale(new Size(1 / (absoluteEllipse.RadiusA * zoomManager.ScaleFactor), 1 / (absoluteEllipse.RadiusB * zoomManager.ScaleFactor)));

            // We check the distance
            return ((Vector)rotatedPoint).Length < 1;
        }
    }
}
