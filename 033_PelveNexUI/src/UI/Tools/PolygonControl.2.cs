using LandeZa.OpticsPro.Interfaces;
using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// This control graphically represents a polygon defined by line handles
    /// </summary>
    public class PolygonControl
    {
        /// <summary>
        /// Line handles
        /// </summary>
        private readonly IEnumerable<ToolLineHandle> lines;

        /// <summary>
        /// Initializes a new instance of the <see cref="PolygonControl"/> class
        /// </summary>
        /// <param name="points">the polygon points</param>
        public PolygonControl([NotNull] IEnumerable<ToolLineHandle> points)
        {
            // The sequence is stored as given and is enumerated twice on every draw, so a lazy
            // sequence is re-evaluated each time.
            ArgumentChecking.IsNotNull(points, nameof(points));

            this.lines = points;
        }

        /// <summary>
        /// Draws the polygon
        /// </summary>
        /// <param name="conn">The GPU connection</param>
        /// <param name="displayArea">The display area</param>
        /// <param name="context">The viewport projection context</param>
        public void Draw([NotNull] Connection conn, [NotNull] PelveNex.UI.UI.Viewing.Display.DisplayArea displayArea, [NotNull] IProjectionContext context)
        {
            ArgumentChecking.IsNotNull(conn, nameof(conn));
            ArgumentChecking.IsNotNull(displayArea, nameof(displayArea));
            ArgumentChecking.IsNotNull(context, nameof(context));

            // One line drawer is shared by all handles for the fill pass.
            Solvanex.UI.GPU.DirectXLine lineDrawing = new Solvanex.UI.GPU.DirectXLine();

            foreach (var line in this.lines)
            {
                line.Draw(conn, lineDrawing, displayArea, context);
            }

            // Outlines are drawn with a flat drawer in a second pass after all lines. Each outline
            // is therefore drawn over every line, not just over its own.
            Solvanex.UI.GPU.DirectXLine outLineDrawing = new Solvanex.UI.GPU.DirectXLine() { IsFlat = true };
            foreach (var line in this.lines)
            {
                line.DrawOutline(conn, outLineDrawing, displayArea, context);
            }
        }
    }
}
