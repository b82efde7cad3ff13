using LandeZa.OpticsPro.Interfaces;
using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;
using PostSharp.Patterns.Contracts;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A hande used to represent a line
    /// </summary>
    public partial class ToolLineHandle : ToolHandle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolLineHandle"/> class
        /// </summary>
        /// <param name="startTool">The tool</param>
        /// <param name="endTool">The tool</param>
        /// <param name="distance">The distance</param>
        public ToolLineHandle([NotNull] IToolPointHandle startTool, [NotNull] IToolPointHandle endTool, double distance)
            : base(startTool, distance)
        {
            ArgumentChecking.IsNotNull(startTool, nameof(startTool));
            ArgumentChecking.IsNotNull(endTool, nameof(endTool));

            this.EndTool = endTool;
            // When the start point is a major point, the end point takes over its initial point.
            // Otherwise the end point keeps its own.
            this.EndTool.InitialPoint = startTool.IsMajorPoint ? startTool.InitialPoint : this.EndTool.InitialPoint;
        }
    }
}
