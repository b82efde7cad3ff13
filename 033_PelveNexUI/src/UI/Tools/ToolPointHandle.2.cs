using PostSharp.Patterns.Contracts;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A handle controlling a ToolPoint.
    /// </summary>
    public class ToolPointHandle : ToolHandle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolPointHandle"/> class.
        /// </summary>
        /// <param name="parent">The containing tool.</param>
        /// <param name="distance">The default distance to the cursor.</param>
        public ToolPointHandle([NotNull] IToolPoint parent, double distance)
            : base(parent, distance)
        {
            ArgumentChecking.IsNotNull(parent, nameof(parent));

            this.Parent = parent;
            // A non-major point gets its initial point mirrored, so (0.2, 0.3) becomes (0.8, 0.7).
            // A major point keeps its own.
            parent.InitialPoint = parent.IsMajorPoint ? parent.InitialPoint : new NormalizedPoint(1 - parent.InitialPoint.X, 1 - parent.InitialPoint.Y);
        }
    }
}
