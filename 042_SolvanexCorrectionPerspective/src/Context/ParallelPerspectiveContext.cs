/*
 * Four-point perspective tool in Parallel mode that shows two lines, one through points 0 and 1
 * and one through points 2 and 3. The base constructor has already created the point handles. This
 * constructor then builds the point and line controls synchronously through the dispatcher.
 * Drawing goes lines first, then point handles, then the line crosses, so the crosses sit on top.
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

    public class ParallelPerspectiveContext : MultiPointsPerspectiveContext
    {
        /// <summary>
        /// The corners of a centred square in normalized coordinates, before screen-orientation
        /// rotation; with this order the two lines start out vertical at x 0.25 and x 0.75.
        /// </summary>
        private static readonly Point[] DefaultHandlePositions = new Point[] { new Point(0.25, 0.25), new Point(0.25, 0.75), new Point(0.75, 0.75), new Point(0.75, 0.25) };

        private readonly ToolColor toolColor;

        private HandleControl[] pointHandleControls;

        private ToolLineHandle[] lineHandles;

        private LineControl[] lineControls;

        public ParallelPerspectiveContext(ICustomizeContextService customizeContextService, DisplayArea displayArea, ToolColor toolColor)
            : base(customizeContextService, displayArea)
        {
            if (toolColor == null)
            {
                throw new ArgumentNullException("toolColor");
            }

            this.toolColor = toolColor;
            // `DispatchSync` means both control arrays exist once the constructor returns.
            DispatcherHelper.Instance.DispatchSync(() =>
                                                     {
                                                       this.CreatePointControls();
                                                       this.CreateLineControls();
                                                     }, DispatcherPriority.Normal);
        }

        public override PerspectiveMode PerspectiveMode => PerspectiveMode.Parallel;

        public override ToolLineHandle[] ToolLineHandles => this.lineHandles;

        /// <summary>
        /// Read by the base constructor, so it must stay a constant that needs no field of this
        /// class.
        /// </summary>
        protected override int PointCount => 4;

        /// <summary>
        /// The controls are released before `base.Dispose` disposes the validator and unsubscribes.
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
            // Drawn last so the crosses are not covered by the point handles.
            this.lineControls.ForEach(x => x.DrawCrosses(gpuConnection, displayArea, this.ProjectionContext));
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
            // Pairs points 0–1 and 2–3, giving the two lines.
            this.lineHandles = new[]{
                                      new ToolLineHandle(this.ToolPointHandles[0], this.ToolPointHandles[1], InnerHandleRadius), 
                                      new ToolLineHandle(this.ToolPointHandles[2], this.ToolPointHandles[3], InnerHandleRadius), 
                                    };

            // `ToolLineHandles` returns `lineHandles`, so this must come after the assignment
            // above.
            this.lineControls = new[] {
                                        this.CreateLineControl(this.ToolLineHandles[0], this.toolColor), 
                                        this.CreateLineControl(this.ToolLineHandles[1], this.toolColor), 
                                      };
        }
    }
}
