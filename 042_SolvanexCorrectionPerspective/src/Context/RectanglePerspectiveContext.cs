/*
 * Four-point perspective tool in Rectangle mode that shows a closed outline of four lines, 0–1,
 * 1–2, 2–3 and 3–0, over the four point handles. The point handles come from the base constructor.
 * This constructor then creates the point and line controls synchronously through the dispatcher.
 * Drawing goes outline lines first, then point handles, then each line's handle, so the line
 * handles stay visible above the points.
 */
namespace Solvanex.Correction.Perspective.Context
{
    using System;
    using System.Windows;
    using System.Windows.Threading;

    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensions;
    using PelveNex.GPU;
    using PelveNex.Helpers;
    using PelveNex.UI.UI.Tools;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Tools;

    public class RectanglePerspectiveContext : MultiPointsPerspectiveContext
    {
        /// <summary>
        /// The corners of a centred square in normalized coordinates, before screen-orientation
        /// rotation, listed in order around the outline. Consecutive indices are therefore adjacent
        /// corners.
        /// </summary>
        private static readonly Point[] DefaultHandlePositions = new Point[] { new Point(0.25, 0.25), new Point(0.25, 0.75), new Point(0.75, 0.75), new Point(0.75, 0.25) };

        private readonly ToolColor toolColor;

        private HandleControl[] pointHandleControls;

        private ToolLineHandle[] lineHandles;

        private LineControl[] lineControls;

        public RectanglePerspectiveContext(ICustomizeContextService customizeContextService, DisplayArea displayArea, ToolColor toolColor)
            : base(customizeContextService, displayArea)
        {
            if (toolColor == null)
            {
                throw new ArgumentNullException("toolColor");
            }

            this.toolColor = toolColor;
            // `DispatchSync` means the control arrays exist before the constructor returns, so
            // `Dispose` and `DrawControls` do not meet null arrays.
            DispatcherHelper.Instance.DispatchSync(() =>
                                                     {
                                                       this.CreatePointControls();
                                                       this.CreateLineControls();
                                                     }, DispatcherPriority.Normal);
        }

        public override PerspectiveMode PerspectiveMode => PerspectiveMode.Rectangle;

        public override ToolLineHandle[] ToolLineHandles => this.lineHandles;

        /// <summary>
        /// Read during the base constructor, so it must not rely on any field of this class.
        /// </summary>
        protected override int PointCount => 4;

        /// <summary>
        /// The controls go first; `base.Dispose` then handles the validator and the event
        /// subscription.
        /// </summary>
        public override void Dispose()
        {
            this.lineControls.ForEach(x => x.Dispose());
            this.pointHandleControls.ForEach(x => x.Dispose());
            base.Dispose();
        }

        internal override void DrawControls(Connection gpuConnection, DisplayArea displayArea)
        {
            this.lineControls.ForEach(x => x.Draw(gpuConnection, displayArea, this.ProjectionContext));
            this.pointHandleControls.ForEach(x => x.Draw(gpuConnection, displayArea, this.ProjectionContext));
            // Drawn after the point handles so each line's handle appears above them.
            this.lineControls.ForEach(x => x.DrawHandle(gpuConnection, displayArea, this.ProjectionContext));
        }

        protected override Point[] GetDefaultPoints()
        {
            return DefaultHandlePositions;
        }

        private void CreatePointControls()
        {
            this.pointHandleControls = new[]
                                         {
                                           new HandleControl(this.ToolPointHandles[0], InnerHandleRadius, OuterHandleRadius), 
                                           new HandleControl(this.ToolPointHandles[1], InnerHandleRadius, OuterHandleRadius),
                                           new HandleControl(this.ToolPointHandles[2], InnerHandleRadius, OuterHandleRadius),
                                           new HandleControl(this.ToolPointHandles[3], InnerHandleRadius, OuterHandleRadius)
                                         };
        }

        private void CreateLineControls()
        {
            // Each line joins consecutive points and the last one wraps from 3 back to 0. Every
            // point therefore belongs to exactly two lines.
            this.lineHandles = new[]{
                                      new ToolLineHandle(this.ToolPointHandles[0], this.ToolPointHandles[1], InnerHandleRadius), 
                                      new ToolLineHandle(this.ToolPointHandles[1], this.ToolPointHandles[2], InnerHandleRadius), 
                                      new ToolLineHandle(this.ToolPointHandles[2], this.ToolPointHandles[3], InnerHandleRadius), 
                                      new ToolLineHandle(this.ToolPointHandles[3], this.ToolPointHandles[0], InnerHandleRadius), 
                                    };

            // `ToolLineHandles` returns `lineHandles`, so it must already be assigned here; line
            // control i draws line handle i.
            this.lineControls = new[] {
                                        this.CreateLineControl(this.ToolLineHandles[0], this.toolColor), 
                                        this.CreateLineControl(this.ToolLineHandles[1], this.toolColor), 
                                        this.CreateLineControl(this.ToolLineHandles[2], this.toolColor), 
                                        this.CreateLineControl(this.ToolLineHandles[3], this.toolColor), 
                                      };
        }
    }
}
