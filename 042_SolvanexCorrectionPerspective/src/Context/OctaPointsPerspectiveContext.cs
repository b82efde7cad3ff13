/*
 * Sets up the eight-point form of perspective correction, in which eight points are paired into
 * four line segments. The base constructor runs first and supplies ToolPointHandles. This class
 * then wraps each point in a HandleControl, and each fixed pair of points (0-1, 2-3, 4-5, 6-7) in
 * a ToolLineHandle with its LineControl, all in one dispatched call. DrawControls renders lines,
 * then handles, then line crosses, and Dispose releases these controls before the base context.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using PelveNex.Extensions;
using PelveNex.GPU;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;

using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.Perspective.Context
{
    /// <summary>
    /// Manage multi pointscontexts of perspective correction.
    /// </summary>
    public class OctaPointsPerspectiveContext : MultiPointsPerspectiveContext
    {
        /// <summary>
        /// Starting positions, with coordinates between 0 and 1. Points 0-1 and 2-3 share a Y (0.25
        /// and 0.75), so their lines start horizontal. Points 4-5 and 6-7 share an X (0.25 and
        /// 0.75), so theirs start vertical. The eight entries must match PointCount and the indices
        /// used in CreatePointControls.
        /// </summary>
        private static readonly Point[] DefaultHandlePositions =
        {
            new Point(0.375, 0.25), new Point(0.625, 0.25), new Point(0.375, 0.75), new Point(0.625, 0.75),
            new Point(0.25, 0.375), new Point(0.25, 0.625), new Point(0.75, 0.375), new Point(0.75, 0.625)
        };

        /// <summary>
        /// toolColor1 colours the two lines built from points 4 to 7, and toolColor2 colours the
        /// two built from points 0 to 3; see CreateLineControls.
        /// </summary>
        private readonly ToolColor toolColor1;
        private readonly ToolColor toolColor2;
        /// <summary>
        /// These three arrays are filled by the dispatched call in the constructor, and Dispose and
        /// DrawControls expect them to be set.
        /// </summary>
        private HandleControl[] pointHandleControls;
        private ToolLineHandle[] lineHandles;
        private LineControl[] lineControls;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the OctaPointsPerspectiveContext class.
        /// </summary>
        /// <param name="customizeContextService">Context Service</param>
        /// <param name="displayArea">The displayed area.</param>
        /// <param name="toolColor1">Color of the line for the first axis.</param>
        /// <param name="toolColor2">Color of the line for the second axis.</param>
        public OctaPointsPerspectiveContext(ICustomizeContextService customizeContextService, DisplayArea displayArea, ToolColor toolColor1, ToolColor toolColor2) : base(customizeContextService, displayArea)
        {
            if (toolColor1 == null)
            {
                throw new ArgumentNullException("toolColor1");
            }
            if (toolColor2 == null)
            {
                throw new ArgumentNullException("toolColor2");
            }
            // The colours are stored before the dispatch because CreateLineControls reads them.
            this.toolColor1 = toolColor1;
            this.toolColor2 = toolColor2;

            // Point controls are created before line controls. Both methods index ToolPointHandles
            // 0 to 7, so the base must already hold eight handles when this runs.
            DispatcherHelper.Instance.DispatchSync(() =>
            {
                CreatePointControls();
                CreateLineControls();
            });
        }

        #endregion

        #region public properties

        /// <summary>
        /// Octapoint mode
        /// </summary>
        public override PerspectiveMode PerspectiveMode
        {
            get { return PerspectiveMode.OctaPoints; }
        }

        /// <summary>
        /// Gets the lines handles.
        /// </summary>
        public override ToolLineHandle[] ToolLineHandles
        {
            get { return lineHandles; }
        }

        /// <summary>
        /// Gets the number of handled points.
        /// </summary>
        /// <value>8.</value>
        protected override int PointCount
        {
            // Must equal the length of DefaultHandlePositions and the number of handles created in
            // CreatePointControls.
            get { return 8; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Free up resources.
        /// </summary>
        public override void Dispose()
        {
            // Line controls and point controls are released before base.Dispose runs.
            lineControls.ForEach(x => x.Dispose());
            pointHandleControls.ForEach(x => x.Dispose());
            base.Dispose();
        }

        /// <summary>
        /// Draws the handles.
        /// </summary>
        /// <param name="channel">The communication channel with the GPU.</param>
        /// <param name="displayArea">The displayed area.</param>
        internal override void DrawControls(Connection channel, DisplayArea displayArea)
        {
            // Three passes run in order: lines, then point handles, then each line's crosses, so
            // the crosses are drawn after the handles.
            lineControls.ForEach(x=> x.Draw(channel, displayArea, ProjectionContext));
            pointHandleControls.ForEach(x => x.Draw(channel, displayArea, ProjectionContext));
            lineControls.ForEach(x => x.DrawCrosses(channel, displayArea, ProjectionContext));
        }

        /// <summary>
        /// Gets the initial positions of the points.
        /// </summary>
        protected override Point[] GetDefaultPoints()
        {
            // Returns the same shared static array on every call.
            return DefaultHandlePositions;
        }

        #endregion

        #region Private methods

        private void CreatePointControls()
        {
            pointHandleControls = new[]
            {
                new HandleControl(ToolPointHandles[0], 9, 15),
                new HandleControl(ToolPointHandles[1], 9, 15),
                new HandleControl(ToolPointHandles[2], 9, 15),
                new HandleControl(ToolPointHandles[3], 9, 15),
                new HandleControl(ToolPointHandles[4], 9, 15),
                new HandleControl(ToolPointHandles[5], 9, 15),
                new HandleControl(ToolPointHandles[6], 9, 15),
                new HandleControl(ToolPointHandles[7], 9, 15),
            };
        }

        private void CreateLineControls()
        {
            // lineHandles must be assigned before lineControls is built, because the
            // ToolLineHandles property read below returns this field.
            lineHandles = new[]
            {
                new ToolLineHandle(ToolPointHandles[0], ToolPointHandles[1], 9),
                new ToolLineHandle(ToolPointHandles[2], ToolPointHandles[3], 9),
                new ToolLineHandle(ToolPointHandles[4], ToolPointHandles[5], 9),
                new ToolLineHandle(ToolPointHandles[6], ToolPointHandles[7], 9),
            };

            lineControls = new[]
            {
                CreateLineControl(ToolLineHandles[0], toolColor2),
                CreateLineControl(ToolLineHandles[1], toolColor2),
                CreateLineControl(ToolLineHandles[2], toolColor1),
                CreateLineControl(ToolLineHandles[3], toolColor1),
            };
        }
        #endregion
    }
}
