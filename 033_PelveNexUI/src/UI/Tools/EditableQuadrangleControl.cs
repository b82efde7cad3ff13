/*
 * Wraps a Quadrangle of four tool point handles and draws it as an editable tool. Whenever any
 * corner lies inside the image, an inner polygon is drawn. While the shape is hovered or selected,
 * an outer polygon, the corner handles and a delete button are drawn too. Hover, selection and
 * moves are handed to the Quadrangle, but the delete button gets mouse down, up and over updates
 * directly and raises Deleted through its command. Positions map to points and lines by index, so
 * the order of the handles given to the constructor decides which corner is which.
 */
using Solvanex.UI.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using GalaSoft.MvvmLight.Command;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PelveNex.UI.UI.Tools
{
    using Color = System.Windows.Media.Color;
    using Uri = System.Uri;
    /// <summary>
    /// Defines an area control based on a quadrangle as per the controllers in the correction.
    /// </summary>
    public class EditableQuadrangleControl : IDisposable, IToolControl
    {
        private static readonly Color InnerColor = Color.FromArgb(255, 255, 255, 255);
        private static readonly Color OuterColor = Color.FromArgb(255, 0, 0, 0);
        /// <summary>
        /// DefaultPattern has every bit set; OuterPattern is the bitwise complement of
        /// InnerPattern, so those two patterns have no set bit in common.
        /// </summary>
        private static readonly uint DefaultPattern = 0xffffffff;
        private static readonly uint InnerPattern = 0xf0f0f0f0;
        private static readonly uint OuterPattern = ~InnerPattern;
        private static readonly float DefaultPatternScale = 1;
        private static readonly Uri InactiveDeleteButtonUri = new Uri("pack://application:,,,/Dop.Correction.RedEyes;Component/Resources/remove-rectangle-inactive.png");
        private static readonly Uri ActiveDeleteButtonUri = new Uri("pack://application:,,,/Dop.Correction.RedEyes;Component/Resources/remove-rectangle.png");
        /// <summary>
        /// Lazy makes both bitmaps load once, on first construction, and all instances share them;
        /// freezing lets WPF share the images across threads.
        /// </summary>
        private static readonly Lazy<BitmapImage> InactiveDeleteButton = new Lazy<BitmapImage>(() => (BitmapImage)new BitmapImage(InactiveDeleteButtonUri).GetAsFrozen());
        private static readonly Lazy<BitmapImage> ActiveDeleteButton = new Lazy<BitmapImage>(() => (BitmapImage)new BitmapImage(ActiveDeleteButtonUri).GetAsFrozen());
        /// <summary>
        /// Order in which handles are tested for hover: corners before edges, so a pointer on a
        /// corner, where two edges also meet, resolves to the corner. GetHandlePosition also
        /// searches in this order.
        /// </summary>
        private static readonly Position[] HandlePositionsPriority =
        {
            Position.TopRight,
            Position.TopLeft,
            Position.BottomLeft,
            Position.BottomRight,
            Position.Top,
            Position.Left,
            Position.Right,
            Position.Bottom
        };

        /// <summary>
        /// Its ScaleFactor sizes the delete button and scales the button's offset from the
        /// top-right corner.
        /// </summary>
        private readonly IScreenHelper screenHelper;

        private readonly ButtonControl deleteButton;

        private PolygonControl outerControl;
        private PolygonControl innerControl;
        /// <summary>
        /// One handle control per quadrangle point, created in CreateControls.
        /// </summary>
        private ShapeHandleControl<Rectangle>[] handleControls;
        private QuadrangleControl debugControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableQuadrangleControl"/> class.
        /// </summary>
        /// <param name="toolPointHandles">The tool point handles.</param>
        public EditableQuadrangleControl(IEnumerable<IToolPointHandle> toolPointHandles) : this(toolPointHandles, ScreenHelper.Instance)
        {
        }

        /// <summary>
        /// Quadrangle throws unless exactly four handles are given. The button is 9 by 9 units
        /// times the scale factor; for example, ScaleFactor 1.5 gives a 13.5 square. CreateControls
        /// must run after Quadrangle is set, because it reads its Lines and Points.
        /// </summary>
        private EditableQuadrangleControl(IEnumerable<IToolPointHandle> toolPointHandles, [NotNull] IScreenHelper screenHelper)
        {
            Quadrangle = new Quadrangle(toolPointHandles);
            this.screenHelper = screenHelper;
            deleteButton = new ButtonControl(new Size(9 * screenHelper.ScaleFactor, 9 * screenHelper.ScaleFactor), InactiveDeleteButton.Value, ActiveDeleteButton.Value, screenHelper) { Command = new RelayCommand(OnDelete), };
            IsRemovable = true;
            CreateControls();
        }

        /// <summary>
        /// Occurs when this control is deleted.
        /// </summary>
        /// <value>
        /// The deleted event.
        /// </value>
        public event Action<IToolControl> Deleted;

        /// <summary>
        /// Gets the quadrangle corresponding to the control
        /// </summary>
        /// <value>
        /// The quadrangle.
        /// </value>
        public Quadrangle Quadrangle { get; }

        /// <inheritdoc />
        public bool IsSelected
        {
            get { return Quadrangle.IsSelected; }
            set
            {
                Quadrangle.IsSelected = value;
                // The inner outline's pattern is refreshed here: InnerPattern while the pointer is
                // over the shape, DefaultPattern otherwise.
                innerControl.Pattern = IsMouseOver ? InnerPattern : DefaultPattern;
            }
        }

        /// <inheritdoc />
        public bool IsMouseOver
        {
            get { return Quadrangle.IsMouseOver; }
            // The Quadrangle setter also clears the hover flags of all its points and lines.
            set { Quadrangle.IsMouseOver = value; }
        }

        /// <inheritdoc/>
        public Position GetMouseOverPosition()
        {
            // When no handle is hovered, FirstOrDefault yields the enum's default value. The
            // Undefined case then checks the button first and the interior after it.
            var handlePositionsPriority = HandlePositionsPriority.FirstOrDefault(x => GetHandle(x).IsMouseOver);
            switch (handlePositionsPriority)
            {
                case Position.Undefined:
                    if (deleteButton.IsMouseOver)
                    {
                        return Position.Button;
                    }

                    // Quadrangle.IsMouseOver is true on the interior or on any point or line, so
                    // Inside also covers the edges.
                    return IsMouseOver ? Position.Inside : Position.Outside;
                default:
                    return handlePositionsPriority;
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            handleControls.ForEach(x => x.Dispose());
            deleteButton.Dispose();
        }

        /// <inheritdoc/>
        public bool IsRemovable { get; set; }

        /// <inheritdoc/>
        public double GetArea(DisplayArea displayArea, IProjectionContext context)
        {
            // The area is measured on the inner polygon, which is built from the same lines as the
            // outer one.
            return innerControl.GetArea(displayArea, context);
        }

        /// <inheritdoc/>
        public void UpdateMouseDownStatus(Point mousePoint)
        {
            // Only the delete button tracks press and release; the shape itself reacts through
            // selection and TryMoveFromScreenCoordinates.
            deleteButton.UpdateMouseDownStatus(mousePoint);
        }

        public void UpdateMouseUpStatus(Point mousePoint)
        {
            deleteButton.UpdateMouseUpStatus(mousePoint);
        }

        /// <inheritdoc />
        public void ResetSelection()
        {
            Quadrangle.ResetSelection();
        }

        /// <inheritdoc />
        public void TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext projectionContext, Point point, Vector delta, bool clampToBorders)
        {
            // The Quadrangle moves all four corners together.
            Quadrangle.TryMoveFromScreenCoordinates(displayArea, projectionContext, point, delta, clampToBorders);
        }

        /// <inheritdoc />
        public void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext context, Point mousePoint)
        {
            deleteButton.UpdateMouseOverStatus(mousePoint);
            Quadrangle.UpdateMouseOverStatus(displayArea, context, mousePoint);
        }

        /// <inheritdoc/>
        public void Draw(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context)
        {
            // Nothing is drawn, not even the inner outline, when no corner projects inside the
            // image.
            if (IsPartiallyVisible(context))
            {
                innerControl.Draw(gpuConnection, displayArea, context);
                debugControl?.Draw(gpuConnection, displayArea, context);

                if (IsMouseOver || IsSelected)
                {
                    outerControl.Draw(gpuConnection, displayArea, context);
                    handleControls.ForEach(x => x.Draw(gpuConnection, displayArea, context));
                    // The button is anchored to the top-right corner's screen position and is
                    // skipped in any frame where that corner can't be projected.
                    if (IsRemovable && GetToolPoint(Position.TopRight).TryGetScreenCoordinates(displayArea, context, out var point))
                    {
                        // Shifts the button left and down from the corner; for example, a corner
                        // at (200, 50) with ScaleFactor 2 gives (176, 56).
                        point.Offset(-12 * screenHelper.ScaleFactor, 3 * screenHelper.ScaleFactor);
                        deleteButton.SetPosition(point);
                        // The button's look is recomputed each frame from its current hover state.
                        deleteButton.Status = deleteButton.IsMouseOver ? ButtonControl.ButtonStatus.Active : ButtonControl.ButtonStatus.Inactive;
                        deleteButton.Draw(gpuConnection, displayArea, context);
                    }
                }
            }
        }

        /// <inheritdoc />
        public bool IsPartiallyVisible(IProjectionContext context)
        {
            // One corner in the image is enough to count as visible.
            return Quadrangle.Points.Any(x => x.IsInImage(context));
        }

        /// <inheritdoc/>
        public IToolPointHandle GetToolPoint(Position position)
        {
            // Index order 0 TopLeft, 1 BottomLeft, 2 BottomRight, 3 TopRight: the constructor's
            // points must be ordered that way. Any other position throws.
            switch (position)
            {
                case Position.TopLeft:
                return Quadrangle.Points.ElementAt(0);
                case Position.BottomLeft:
                return Quadrangle.Points.ElementAt(1);
                case Position.BottomRight:
                return Quadrangle.Points.ElementAt(2);
                case Position.TopRight:
                return Quadrangle.Points.ElementAt(3);
                default:
                    throw new NotSupportedException("Only TopLeft, TopRight, BottomLeft and BottomRight positions are supported.");
            }
        }

        /// <inheritdoc />
        public IToolHandle GetSelectedHandle()
        {
            // Points are checked before lines; Union drops duplicates and keeps this order, so a
            // selected point wins over a selected line.
            return Quadrangle.Points.Cast<IToolHandle>().Union(Quadrangle.Lines).FirstOrDefault(x => x.IsSelected);
        }

        /// <inheritdoc/>
        public IToolHandle GetMouseOverHandle()
        {
            // Same order as GetSelectedHandle: a hovered point is returned before a hovered line.
            return Quadrangle.Points.Cast<IToolHandle>().Union(Quadrangle.Lines).FirstOrDefault(x => x.IsMouseOver);
        }

        /// <inheritdoc/>
        public Position GetHandlePosition(IToolHandle handle)
        {
            // Returns the enum's default value when the handle matches no corner or edge.
            return HandlePositionsPriority.FirstOrDefault(x => GetHandle(x) == handle);
        }

        private void CreateControls()
        {
            var lines = Quadrangle.Lines.ToArray();
            // Both polygons draw the same segment handles, so they always follow the points
            // together.
            innerControl = new PolygonControl(lines) { Color = InnerColor, Pattern = DefaultPattern, PatternScale = DefaultPatternScale };
            outerControl = new PolygonControl(lines) { Color = OuterColor, Pattern = OuterPattern, PatternScale = DefaultPatternScale };

            // Handle size is a fixed 6 by 6 and isn't multiplied by the screen scale factor.
            var handleSize = new Size(6, 6);
            var fill = (Brush)Brushes.Black.GetAsFrozen();
            var stroke = (Brush)Brushes.White.GetAsFrozen();
            handleControls = Quadrangle.Points.Select(x => new ShapeHandleControl<Rectangle>(x, handleSize) { Fill = fill, Stroke = stroke }).ToArray();
        }

        private void OnDelete()
        {
            // Runs through the delete button's RelayCommand.
            Deleted?.Invoke(this);
        }

        private IToolHandle GetHandle(Position position)
        {
            // Corners resolve to point handles, edges to line handles.
            switch (position)
            {
                case Position.TopLeft:
                case Position.TopRight:
                case Position.BottomLeft:
                case Position.BottomRight:
                    return GetToolPoint(position);
                case Position.Top:
                case Position.Left:
                case Position.Bottom:
                case Position.Right:
                case Position.Button:
                    return GetToolLine(position);
                default:
                    throw new NotSupportedException("Only TopLeft, TopRight, BottomLeft, BottomRight, Top, Right, Left, Bottom and Button positions are supported");
            }
        }

        private ToolLineHandle GetToolLine(Position position)
        {
            // Lines follow BuildHandles: 0 runs TopLeft to BottomLeft, 1 BottomLeft to
            // BottomRight, 2 BottomRight to TopRight, and 3, the closing segment, TopRight to
            // TopLeft.
            switch (position)
            {
                case Position.Left:
                    return Quadrangle.Lines.ElementAt(0);
                case Position.Bottom:
                    return Quadrangle.Lines.ElementAt(1);
                case Position.Right:
                    return Quadrangle.Lines.ElementAt(2);
                case Position.Top:
                    return Quadrangle.Lines.ElementAt(3);
                default:
                    throw new NotSupportedException("Only Top, Right, Left and Bottom position are supported");
            }
        }
    }
}
