using LandeZa.OpticsPro.Interfaces;
using System.Windows;
using PelveNex.UI.UI.ZoomManager;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// A point on a projected ellipse
    /// </summary>
    public class ProjectedEllipsePoint : ToolPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectedEllipsePoint"/> class
        /// </summary>
        /// <param name="projectedEllipse">The projected ellipse</param>
        /// <param name="zoomManager">The zoom manager</param>
        /// <param name="isMajorPoint">A value indicating whether this is the major point.</param>
        public ProjectedEllipsePoint([NotNull] IProjectedEllipse projectedEllipse, ZoomManager.ZoomManager zoomManager, bool isMajorPoint)
            : base(isMajorPoint ? projectedEllipse.PointB : projectedEllipse.PointA)
        {
            // The base constructor runs first and copies the source point of PointB for the major
            // point, otherwise PointA. It dereferences the ellipse before this check.
            ArgumentChecking.IsNotNull(projectedEllipse, nameof(projectedEllipse));
        }
    }
}
