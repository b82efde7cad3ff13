/*
 * Draws a quadrangle's outline by handing its lines to two PolygonControl instances: a solid white
 * line first, then a black patterned line over the same lines. The constructor wraps the point
 * handles in a Quadrangle and must set that property before CreateControls, which reads its lines.
 * Draw does nothing unless at least one vertex lies inside the image. The control takes no part in
 * interaction: it reports no area, no handles and an undefined mouse position, its selection,
 * hover and removable flags read false and ignore writes, and its mouse and move methods do
 * nothing.
 */
namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using LandeZa.OpticsPro.DopCommon;
    using PelveNex.Extensions;
    using PelveNex.GPU;
    using PelveNex.UI.UI.Viewing.Display;

    /// <summary>An quadrangle control.</summary>
    public class QuadrangleControl : IToolControl
    {
        // local constants

        private static readonly Color InnerColor = Color.FromArgb(255, 255, 255, 255);
        private static readonly Color OuterColor = Color.FromArgb(255, 0, 0, 0);
        private static readonly uint DefaultPattern = 0xffffffff;
        private static readonly uint InnerPattern = 0xf0f0f0f0;
        /// <summary>
        /// Bitwise complement of InnerPattern, so each bit set in one is clear in the other:
        /// 0xf0f0f0f0 becomes 0x0f0f0f0f. Only the outer outline uses it.
        /// </summary>
        private static readonly uint OuterPattern = ~InnerPattern;
        private static readonly float DefaultPatternScale = 1f;

        // attributes

        private PolygonControl outerControl;
        /// <summary>
        /// Both polygons are built over the same line array in CreateControls and differ only in
        /// color and pattern.
        /// </summary>
        private PolygonControl innerControl;
        private QuadrangleControl debugControl;

        /// <summary>Initializes a new instance of the <see cref="QuadrangleControl"/> class.</summary>
        /// <param name="toolPointHandles">The tool point handles.</param>
        /// <exception cref="ArgumentNullException"> toolPointHandles is null.</exception>
        public QuadrangleControl(IEnumerable<IToolPointHandle> toolPointHandles)
        {
            this.Quadrangle = new Quadrangle(toolPointHandles);

            // Must run after Quadrangle is assigned, because it builds the polygons from
            // Quadrangle.Lines.
            this.CreateControls();
        }

        /// <summary>Gets the quadrangle.</summary>
        /// <value>The quadrangle.</value>
        public Quadrangle Quadrangle
        {
            get;
        }

        /// <inheritdoc />
        public void Draw(Connection gpuConnection, DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            // Skips all drawing when no vertex is inside the image, even if an edge would cross
            // the visible area.
            if (this.IsPartiallyVisible(context))
            {
                this.innerControl.Draw(gpuConnection, displayArea, context);
                this.debugControl?.Draw(gpuConnection, displayArea, context);
                // Drawn last so the black patterned line is painted over the solid white one.
                this.outerControl.Draw(gpuConnection, displayArea, context);
            }
        }

        /// <inheritdoc/>
        public bool IsSelected
        {
            // Always false, and the setter discards the value, so selection can never be turned
            // on.
            get { return false; }
            set { }
        }

        /// <inheritdoc/>
        public bool IsMouseOver
        {
            get { return false; }
            set { }
        }

        /// <inheritdoc/>
        public bool IsRemovable
        {
            get { return false; }
            set { }
        }

        /// <inheritdoc/>
        public event Action<IToolControl> Deleted;

        /// <inheritdoc />
        public double GetArea(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext projectionContext)
        {
            // Zero area for every display area and context.
            return 0;
        }

        /// <inheritdoc />
        public Position GetMouseOverPosition()
        {
            return Position.Undefined;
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
        public void UpdateMouseDownStatus(Point mousePoint)
        {
        }

        /// <inheritdoc />
        public void UpdateMouseOverStatus(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext context, Point mousePoint)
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

        /// <inheritdoc />
        public void TryMoveFromScreenCoordinates(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext projectionContext, Point point, Vector delta, bool clampToBorders)
        {
        }

        /// <summary>
        /// <para>
        /// Checks if the quadrangle has at least one vertex inside the image.
        /// </para>
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// <c>true</c> if the quadrangle has at least one vertex inside the image; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPartiallyVisible(LandeZa.OpticsPro.Interfaces.IProjectionContext context)
        {
            // Any returns false when Points is empty, so an empty quadrangle is never drawn.
            return this.Quadrangle.Points.Any(x => x.IsInImage(context));
        }

        /// <inheritdoc />
        public bool TryResize(DisplayArea displayArea, LandeZa.OpticsPro.Interfaces.IProjectionContext context, Point point, Vector delta, bool clampToBorders)
        {
            // Resizing only moves the third vertex (index 2). ElementAt throws if the quadrangle
            // has fewer than three points.
            return this.Quadrangle.Points.ElementAt(2).TryMoveFromScreenCoordinates(displayArea, context, point, delta, clampToBorders);
        }

        private void CreateControls()
        {
            // Materialized once so both polygons share one array instead of each enumerating Lines
            // again.
            var lines = this.Quadrangle.Lines.ToArray();

            // All bits set in DefaultPattern give the inner outline an unbroken white line under
            // the outer pattern.
            this.innerControl = new PolygonControl(lines)
            {
                Color = InnerColor,
                Pattern = DefaultPattern,
                PatternScale = DefaultPatternScale,
            };

            this.outerControl = new PolygonControl(lines)
            {
                Color = OuterColor,
                Pattern = OuterPattern,
                PatternScale = DefaultPatternScale,
            };
        }
    }
}
