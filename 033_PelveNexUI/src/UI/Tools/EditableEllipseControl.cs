/*
 * Puts an ellipse on screen for editing and turns mouse input into hover states and a delete
 * request. The inner ellipse is drawn by an EllipseControl. An enlarged outline from
 * EditableProjectedEllipse is drawn around it. While the cursor is over the tool, a centre cross,
 * two radius handles and a delete button are also drawn. UpdateMouseOverStatus hit-tests against a
 * "sensitive" ellipse that Draw rebuilds on every pass, so hover results follow the geometry of
 * the last Draw. Update rebuilds the editable ellipse and its handles. A completed click on the
 * delete button raises Deleted.
 */
using PelveNex.Extensions;
using PostSharp.Patterns.Contracts;
using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.ZoomManager;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using LandeZa.OpticsPro.Interfaces.UI;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using PelveNex.CorrectionEngine.Ellipse;
using PelveNex.UI.Extensions;
using Ellipse = System.Windows.Shapes.Ellipse;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Vector = System.Windows.Vector;
using System.Windows.Media.Imaging;
using Solvanex.UI.Helpers;
using GalaSoft.MvvmLight.Command;

namespace PelveNex.UI.UI.Tools
{
    using Uri = System.Uri;
    #region IToolControl

    public class EditableEllipseControl : IToolControl, IDisposable
    {
        #region Constants

        private const float CenterCrossLineWidth = 1f;
        /// <summary>
        /// Used both as the hit radius of each ToolPointHandle and to size the delete button at 1.5
        /// times this value: 6 * 1.5 = 9 units per side, or 18 pixels at a scale factor of 2.
        /// </summary>
        private const Int32 ToolPointRadius = 6;
        /// <summary>
        /// The constructor multiplies this by the screen scale factor; at a factor of 1.5 each arm
        /// of the centre cross is 4.5 pixels, so the cross is 9 pixels wide.
        /// </summary>
        private const Int32 HalfCrossSize = 3;

        /// <summary>
        /// The offset to change radius a and b in order to build the detection area.
        /// </summary>
        private const double SensitiveAreaOffset = 22;

        #endregion Constants

        #region ButtonImages

        /// <summary>
        /// The URI of the inactive (shown) Delete button icon.
        /// </summary>
        private static readonly Uri InactiveDeleteButtonUri = new Uri("pack://application:,,,/Dop.Correction.RedEyes;Component/Resources/remove-rectangle-inactive.png");

        /// <summary>
        /// The URI of the active (shown with the cursor hovering) Delete button icon.
        /// </summary>
        private static readonly Uri ActiveDeleteButtonUri = new Uri("pack://application:,,,/Dop.Correction.RedEyes;Component/Resources/remove-rectangle.png");

        /// <summary>
        /// The inactive (shown) Delete button icon.
        /// </summary>
        private static readonly Lazy<BitmapImage> InactiveDeleteButton = new Lazy<BitmapImage>(() => (BitmapImage)new BitmapImage(InactiveDeleteButtonUri).GetAsFrozen());

        /// <summary>
        /// The active (shown with the cursor hovering) Delete button icon.
        /// </summary>
        private static readonly Lazy<BitmapImage> ActiveDeleteButton = new Lazy<BitmapImage>(() => (BitmapImage)new BitmapImage(ActiveDeleteButtonUri).GetAsFrozen());

        #endregion ButtonImages

        #region Toolpoint Handles (Shapes)

        /// <summary>
        /// Given in unscaled units; the constructor multiplies it by the screen scale factor into
        /// handleSize.
        /// </summary>
        private static readonly Size DefaultHandleSize = new Size(8, 8);
        private static readonly Thickness DefaultHandleBorderThickness = new Thickness(1);
        private readonly Size handleSize;
        private readonly Thickness handleBorderThickness;

        /// <summary>
        /// The outline colour when the cursor is not over the tool; the alpha byte is below FF, so
        /// it is drawn translucent.
        /// </summary>
        private static readonly System.Windows.Media.Color InnerColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#99DBDBDB");

        private static readonly System.Windows.Media.Color InnerColorOver = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#FFDBDBDB");

        private static readonly System.Windows.Media.Color StrokeColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#4C000000");

        /// <summary>
        /// Idle handles take their fill from InnerColorOver, the opaque colour. Hovered handles
        /// switch to a black fill with this same brush as stroke. The brushes are frozen so every
        /// instance can share them.
        /// </summary>
        private static readonly Brush FillNormal = (Brush)new SolidColorBrush(InnerColorOver).GetAsFrozen();
        private static readonly Brush StrokeNormal = (Brush)new SolidColorBrush(StrokeColor).GetAsFrozen();
        private static readonly Brush FillOver = (Brush)Brushes.Black.GetAsFrozen();
        private static readonly Brush StrokeOver = FillNormal;

        #endregion Toolpoint Handles (Shapes)

        #region Attributes

        /// <summary>
        /// Half the arm length of the centre cross, already multiplied by the screen scale factor.
        /// </summary>
        private readonly double halfScaledCrossSize;

        private readonly ButtonControl deleteButton;
        private readonly EllipseControl ellipseControl;

        /// <summary>
        /// Replaced on every Update. Its radius factors are refreshed by Draw before the outline is
        /// measured.
        /// </summary>
        private EditableProjectedEllipse editableEllipse;

        /// <summary>
        /// The tool points and their shape handles are rebuilt on every Update; only their hover
        /// state is carried across.
        /// </summary>
        private IToolPointHandle radiusAToolPoint;
        private IToolPointHandle radiusBToolPoint;
        private ShapeHandleControl<Ellipse> radiusAHandle;
        private ShapeHandleControl<Ellipse> radiusBHandle;

        /// <summary>
        /// Stays null until Draw first obtains an absolute ellipse; until then
        /// UpdateMouseOverStatus reports the tool as not hovered.
        /// </summary>
        private IAbsoluteEllipse sensitiveEllipse;

        private bool isMouseOver;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableEllipseControl"/> class using the default screen helper.
        /// </summary>
        /// <param name="ellipse">The ellipse to display.</param>
        /// <param name="zoomManager">The zoom manager to use.</param>
        public EditableEllipseControl(IProjectedEllipse ellipse, [NotNull]ZoomManager.ZoomManager zoomManager)
            : this(ellipse, SingletonProviderBase<ScreenHelper, LandeZa.OpticsPro.Interfaces.UI.IScreenHelper>.Instance, zoomManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableEllipseControl"/> class.
        /// </summary>
        /// <param name="ellipse">The ellipse to display.</param>
        /// <param name="screenHelper">The screen helper instance.</param>
        /// <param name="zoomManager">The zoom manager to use.</param>
        public EditableEllipseControl([NotNull]IProjectedEllipse ellipse, [NotNull]IScreenHelper screenHelper, [NotNull]ZoomManager.ZoomManager zoomManager)
        {
            // Draws the inner ellipse; this class draws the enlarged outline and the editing aids
            // around it.
            ellipseControl = new EllipseControl(ellipse);
            halfScaledCrossSize = HalfCrossSize * screenHelper.ScaleFactor;
            handleSize = new Size(DefaultHandleSize.Width * screenHelper.ScaleFactor, DefaultHandleSize.Height * screenHelper.ScaleFactor);
            // Only the Left thickness is scaled, and it is then used for all four sides.
            handleBorderThickness = new Thickness(DefaultHandleBorderThickness.Left * screenHelper.ScaleFactor);
            IsRemovable = true;

            // The button is square, ToolPointRadius * 1.5 * scale factor on each side.
            deleteButton = new ButtonControl(new System.Windows.Size(ToolPointRadius * 1.5 * screenHelper.ScaleFactor, ToolPointRadius * 1.5 * screenHelper.ScaleFactor), InactiveDeleteButton.Value, ActiveDeleteButton.Value, screenHelper);
            // A completed click on the button runs this command, which calls OnDelete and raises
            // Deleted.
            this.deleteButton.Command = new RelayCommand(this.OnDelete);

            // Calling Update here makes the tool points, handles and editable ellipse non-null
            // before any other member runs; the hover and handle queries dereference them without
            // checks.
            Update(ellipse, zoomManager);
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Raised by OnDelete with this instance as the argument.
        /// </summary>
        public event Action<IToolControl> Deleted;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the current tool control is selected or not.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets a value indicating whether the tool control can be removed.
        /// </summary>
        public bool IsRemovable { get; set; }

        /// <summary>
        /// Gets a value indicating whether the mouse is over the tool control.
        /// </summary>
        public bool IsMouseOver
        {
            get
            {
                return this.isMouseOver;
            }

            set
            {
                this.isMouseOver = value;
                // Passes the hover state on to the inner ellipse control so its drawing can
                // reflect it too.
                this.ellipseControl.IsMouseOver = value;
            }
        }

        #endregion Properties

        #region IDisposable

        /// <summary>
        /// Releases all resources used by the <see cref="EditableEllipseControl"/>.
        /// </summary>
        public void Dispose()
        {
            // The tool-point handles are recreated by Update and are not disposed here.
            ellipseControl.Dispose();
            deleteButton.Dispose();
        }

        #endregion IDisposable

        #region Public and protected methods

        public void Update([NotNull]IProjectedEllipse newEllipse, [NotNull]ZoomManager.ZoomManager zoomManager)
        {
            // The new EditableProjectedEllipse starts with both radius factors at 1.75 until the
            // next Draw recalculates them.
            ellipseControl.Update(newEllipse);

            editableEllipse = new EditableProjectedEllipse(newEllipse, zoomManager);

            // Read before the tool points are replaced, so a handle under the cursor keeps its
            // hover state after the rebuild.
            var previousPointAState = radiusAToolPoint != null && radiusAToolPoint.IsMouseOver;
            var previousPointBState = radiusBToolPoint != null && radiusBToolPoint.IsMouseOver;

            radiusAToolPoint = new ToolPointHandle(new ToolPoint(editableEllipse.PointA), ToolPointRadius);
            radiusBToolPoint = new ToolPointHandle(new ToolPoint(editableEllipse.PointB), ToolPointRadius);
            radiusAToolPoint.IsMouseOver = previousPointAState;
            radiusBToolPoint.IsMouseOver = previousPointBState;

            // One border thickness is added to each dimension: an 8x8 handle with a 1-unit border
            // gives a 9x9 box at scale 1.
            var boundingBox = new Size(handleSize.Width + handleBorderThickness.Left, handleSize.Height + handleBorderThickness.Top);

            // Handles start with the idle brushes; UpdateMouseOverStatus swaps them when the
            // cursor is over a handle.
            radiusAHandle = new ShapeHandleControl<Ellipse>(radiusAToolPoint, boundingBox) { Fill = FillNormal, Stroke = StrokeNormal };
            radiusBHandle = new ShapeHandleControl<Ellipse>(radiusBToolPoint, boundingBox) { Fill = FillNormal, Stroke = StrokeNormal };
        }

        public double GetArea(DisplayArea displayArea, IProjectionContext projectionContext)
        {
            // The editable ellipse returns the inner ellipse's area, not the area of the enlarged
            // outline.
            return editableEllipse.GetArea(displayArea.ZoomManager, projectionContext);
        }

        /// <summary>
        /// Checked in priority order: delete button first, then either radius handle, then the tool
        /// body, and otherwise Outside.
        /// </summary>
        public Position GetMouseOverPosition()
        {
            if (deleteButton.IsMouseOver)
            {
                return Position.Button;
            }

            if (radiusAToolPoint.IsMouseOver || radiusBToolPoint.IsMouseOver)
            {
                return Position.Radius;
            }

            if (IsMouseOver)
            {
                return Position.Inside;
            }

            return Position.Outside;
        }

        public IToolHandle GetMouseOverHandle()
        {
            // If both points report hover, point A is returned.
            return radiusAToolPoint.IsMouseOver ? radiusAToolPoint : radiusBToolPoint.IsMouseOver ? (IToolHandle)radiusBToolPoint : null;
        }

        public IToolHandle GetSelectedHandle()
        {
            return radiusAToolPoint.IsSelected ? radiusAToolPoint : radiusBToolPoint.IsSelected ? (IToolHandle)radiusBToolPoint : null;
        }

        /// <summary>
        /// The button and both tool points update their hover first, because the brush choice below
        /// reads their results.
        /// </summary>
        public void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext context, Point mousePoint)
        {
            deleteButton.UpdateMouseOverStatus(mousePoint);
            radiusAToolPoint.UpdateMouseOverStatus(displayArea, context, mousePoint);
            radiusBToolPoint.UpdateMouseOverStatus(displayArea, context, mousePoint);

            // The branches are exclusive: when A is hovered, B's brushes are not touched in this
            // call.
            if (radiusAToolPoint.IsMouseOver)
            {
                radiusAHandle.Fill = FillOver;
                radiusAHandle.Stroke = StrokeOver;
            }
            else if (radiusBToolPoint.IsMouseOver)
            {
                radiusBHandle.Fill = FillOver;
                radiusBHandle.Stroke = StrokeOver;
            }
            else
            {
                radiusAHandle.Fill = FillNormal;
                radiusBHandle.Fill = FillNormal;
                radiusAHandle.Stroke = StrokeNormal;
                radiusBHandle.Stroke = StrokeNormal;
            }

            if (sensitiveEllipse != null)
            {
                Point center;

                // If the centre cannot be mapped to the screen, IsMouseOver keeps its previous
                // value.
                if (displayArea.TryGetScreenCoordinates(sensitiveEllipse.Center, false, out center))
                {
                    // The accurate test runs only when the fast test passes, because &&
                    // short-circuits.
                    IsMouseOver = EllipseControl.FastHitTest(sensitiveEllipse, center, displayArea.ZoomManager, mousePoint) && EllipseControl.AccurateHitTest(sensitiveEllipse, center, displayArea.ZoomManager, mousePoint);
                }
            }
            else
            {
                IsMouseOver = false;
            }
        }

        public void Draw(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context)
        {
            // With an empty input image nothing is drawn, and the sensitive ellipse keeps its old
            // value.
            if (context.InputImageSize.IsEmpty())
            {
                return;
            }

            ellipseControl.Draw(gpuConnection, displayArea, context);

            // Recomputing the radius factors first lets the outline below reflect the current zoom
            // and the minimum gap.
            editableEllipse.CalculateEditableNormalizedEllipse(displayArea.ZoomManager, context);

            IAbsoluteEllipse absoluteEllipse;
            if (editableEllipse.TryGetAbsoluteEllipse(displayArea.ZoomManager, context, out absoluteEllipse))
            {
                var selectedColor = IsMouseOver ? InnerColorOver : InnerColor;
                // Samples 40 points on the outline and maps each to screen; the mapping's success
                // flag is not checked.
                var drawingPoints = absoluteEllipse.Sample(40).Select(p => { Point screenP; displayArea.TryGetScreenCoordinates(p, false, out screenP); return screenP; }).ToArray();

                // A 3-pixel dark stroke is drawn first and a 1-pixel coloured line on top of it,
                // which gives the outline a dark border; reversing the order would hide the
                // coloured line.
                gpuConnection.DrawPolygonFromScreenCoordinates(drawingPoints, 3, StrokeColor);
                gpuConnection.DrawPolygonFromScreenCoordinates(drawingPoints, 1, selectedColor);

                // Rebuilt on every draw, so later hit tests use the geometry from this pass.
                CalculateSensitiveEllipse(displayArea.ZoomManager, context);

                // The cross, handles and delete button appear only while the cursor is over the
                // tool.
                if (IsMouseOver)
                {
                    DrawEllipseCenter(absoluteEllipse, gpuConnection, displayArea, CenterCrossLineWidth, selectedColor);
                    radiusAHandle.Draw(gpuConnection, displayArea, context);
                    radiusBHandle.Draw(gpuConnection, displayArea, context);
                    DrawDeleteButton(gpuConnection, displayArea, context);
                }
            }
        }

        public void UpdateMouseDownStatus(Point mousePoint)
        {
            // Only the delete button receives mouse-down and mouse-up. Its command runs when both
            // events fall inside its bounds.
            deleteButton.UpdateMouseDownStatus(mousePoint);
        }

        public void UpdateMouseUpStatus(Point mousePoint)
        {
            deleteButton.UpdateMouseUpStatus(mousePoint);
        }

        /// <summary>
        /// Resets the selection for this tool control.
        /// </summary>
        public void ResetSelection()
        {
        }

        public void TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext projectionContext, Point point, Vector delta, bool clampToBorders)
        {
            // Moves the inner ellipse; the success value is discarded.
            editableEllipse.TryMoveFromScreenCoordinates(displayArea, projectionContext, point, delta, clampToBorders);
        }

        private void CalculateSensitiveEllipse(ZoomManager.ZoomManager zoomManager, IProjectionContext projectionContext)
        {
            IAbsoluteEllipse currentAbsoluteEllipse;

            // Axis endpoints are moved in screen space by SensitiveAreaOffset and mapped back to
            // image space. This keeps the hit margin in screen units whatever the zoom.
            if (editableEllipse.TryGetAbsoluteEllipse(zoomManager, projectionContext, out currentAbsoluteEllipse))
            {
                Point center, pointA, pointB;
                var screenCenter = default(Point);
                var screenPointA = default(Point);
                var screenPointB = default(Point);

                currentAbsoluteEllipse.GetPoints(out center, out pointA, out pointB);

                zoomManager.ImageToScreen(center, ref screenCenter);
                zoomManager.ImageToScreen(pointA, ref screenPointA);
                zoomManager.ImageToScreen(pointB, ref screenPointB);

                var deltaA = (screenPointA - screenCenter).ChangeLength(SensitiveAreaOffset);
                var deltaB = (screenPointB - screenCenter).ChangeLength(SensitiveAreaOffset);

                // pointA and pointB are reused as outputs and now hold the adjusted image-space
                // endpoints.
                zoomManager.ScreenToImage(deltaA + screenCenter, ref pointA);
                zoomManager.ScreenToImage(deltaB + screenCenter, ref pointB);

                // Centre and angle are kept; each new radius is the image-space distance from the
                // centre to its adjusted endpoint.
                sensitiveEllipse = new AbsoluteEllipse(currentAbsoluteEllipse.Center, (pointA - center).Length, (pointB - center).Length, currentAbsoluteEllipse.Angle);
            }
        }

        private void OnDelete()
        {
            // Nothing happens if no handler is attached.
            this.Deleted?.Invoke(this);
        }

        #endregion Public and protected methods

        #region Private and internal methods

        /// <summary>
        /// Draws the ellipse cross at the center of the ellipse.
        /// </summary>
        /// <param name="ellipse">The ellipse to draw.</param>
        /// <param name="gpuConnection">The GPU connection used to draw.</param>
        /// <param name="displayArea">The current DisplayArea.</param>
        /// <param name="thickness">The cross thickness.</param>
        /// <param name="color">The cross color.</param>
        private void DrawEllipseCenter(IEllipse ellipse, Connection gpuConnection, DisplayArea displayArea, float thickness, System.Windows.Media.Color color)
        {
            Point point;

            // The cross is drawn along the screen axes and does not rotate with the ellipse.
            displayArea.TryGetScreenCoordinates(ellipse.Center, false, out point);

            // Each line spans 2 * halfScaledCrossSize pixels, centred on the ellipse centre.
            var start = new Vector2D(new Point(point.X - halfScaledCrossSize, point.Y));
            var end = new Vector2D(new Point(point.X + halfScaledCrossSize, point.Y));

            var start2 = new Vector2D(new Point(point.X, point.Y - halfScaledCrossSize));
            var end2 = new Vector2D(new Point(point.X, point.Y + halfScaledCrossSize));

            gpuConnection.DrawLine(start, end, thickness, color);
            gpuConnection.DrawLine(start2, end2, thickness, color);
        }

        private void DrawDeleteButton(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context)
        {
            // Converts the zoom orientation from degrees to radians, negates it and subtracts a
            // further π/4. At orientation 0 this gives -π/4; at 90 degrees it gives -3π/4.
            var deltaAngleToGetButtonPosition = -displayArea.ZoomManager.Orientation * Math.PI / 180f - Math.PI / 4;
            // The button is placed on the sensitive ellipse, which lies outside the drawn outline.
            var buttonPosition = GetEllipsePoint(sensitiveEllipse, deltaAngleToGetButtonPosition);
            Point screenPosition;
            displayArea.TryGetScreenCoordinates(buttonPosition, false, out screenPosition);
            // With scale 1, a 9x9 button, an 8x8 handle and 1-unit borders, the shift is x =
            // -(9+8+2)/2 = -9.5 and y = -(9-8-2)/2 = +0.5.
            screenPosition.Offset(-(this.deleteButton.Size.Width + this.handleSize.Width + this.handleBorderThickness.Left + this.handleBorderThickness.Right) / 2,
                                  -(this.deleteButton.Size.Height - this.handleSize.Height - this.handleBorderThickness.Top - this.handleBorderThickness.Bottom) / 2);

            deleteButton.SetPosition(screenPosition);

            // Set on every draw. ButtonControl only drops its texture when the status actually
            // changes, so repeated draws in one state reuse it.
            deleteButton.Status = deleteButton.IsMouseOver ? ButtonControl.ButtonStatus.Active : ButtonControl.ButtonStatus.Inactive;
            deleteButton.Draw(gpuConnection, displayArea, context);
        }

        /// <summary>
        /// A point on the unrotated ellipse is found at parameter angle - ellipse.Angle, then
        /// rotated by ellipse.Angle and offset by the centre. Example: Angle 0, RadiusA 10, RadiusB
        /// 5 and angle π/2 give (Center.X, Center.Y + 5). Unless the radii are equal, the parameter
        /// differs from the polar angle of the result.
        /// </summary>
        private Point GetEllipsePoint(IEllipse ellipse, double angleInRadian)
        {
            var diffAngle = angleInRadian - ellipse.Angle;

            var rotCos = Math.Cos(ellipse.Angle);
            var rotSin = Math.Sin(ellipse.Angle);

            var ellCos = ellipse.RadiusA * Math.Cos(diffAngle);
            var ellSin = ellipse.RadiusB * Math.Sin(diffAngle);

            return new Point(
                ellipse.Center.X + ellCos * rotCos - ellSin * rotSin,
                ellipse.Center.Y + ellCos * rotSin + ellSin * rotCos
                );
        }
        #endregion Private and internal methods
    }

    #endregion IToolControl
}
