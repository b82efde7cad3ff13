using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.UI.UI.Viewing.Display;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// An ellipse defined by two projected points
    /// </summary>
    public interface IProjectedEllipse
    {
        /// <summary>
        /// Gets the point A, center
        /// </summary>
        IProjectedPoint PointA { get; }

        /// <summary>
        /// Gets the point B, major point
        /// </summary>
        IProjectedPoint PointB { get; }

        /// <summary>
        /// Gets the area of the projected ellipse
        /// </summary>
        /// <param name="zoomManager">The zoom manager</param>
        /// <param name="context">The projection context</param>
        /// <returns>The area</returns>
        double GetArea(ZoomManager.ZoomManager zoomManager, IProjectionContext context);

        /// <summary>
        /// Gets the <see cref="IAbsoluteEllipse"/>
        /// </summary>
        /// <param name="zoomManager">The zoom manager</param>
        /// <param name="context">The projection context</param>
        /// <param name="outputAbsoluteEllipse">The output ellipse</param>
        /// <returns>Whether the ellipse could be computed</returns>
        bool TryGetAbsoluteEllipse(ZoomManager.ZoomManager zoomManager, IProjectionContext context, out IAbsoluteEllipse outputAbsoluteEllipse);

        /// <summary>
        /// Moves the ellipse using mouse coordinates
        /// </summary>
        /// <param name="displayArea">The display area</param>
        /// <param name="context">The projection context</param>
        /// <param name="screenMousePoint">The mouse position in screen coordinates</param>
        /// <param name="delta">The delta vector in screen coordinates</param>
        /// <param name="clampToBorders">A value indicating whether the coordinates are clamped to borders</param>
        /// <returns>Whether the ellipse could be moved</returns>
        bool TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point screenMousePoint, Vector delta, bool clampToBorders);

        /// <summary>
        /// Adjusts the ellipse's settings
        /// </summary>
        /// <param name="zoomManager">The zoom manager</param>
        /// <param name="context">The projection context</param>
        /// <param name="radiusA">The new radius A or null if not changed</param>
        /// <param name="radiusB">The new radius B or null if not changed</param>
        /// <param name="angle">The new angle</param>
        /// <returns>Whether the update has been successful</returns>
        bool TryUpdateEllipseSettings(ZoomManager.ZoomManager zoomManager, IProjectionContext context, double? radiusA, double? radiusB, double angle);
    }
}
