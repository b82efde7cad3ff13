using System.Windows;
using Solvanex.Viewer.Interfaces.Helpers;

namespace Solvanex.Viewer.Interfaces.Viewport
{
    /// <summary>
    /// Pan and zoom state; PointOfInterest is normalized, each coordinate between
    /// ViewportConsts.MinXY and MaxXY.
    /// </summary>
    public interface IViewportController
    {
        /// <summary>
        /// Handlers can veto or replace the new point of interest before it is applied.
        /// </summary>
        event CancellableValueChangedHandler<Point> PointOfInterestChanging;

        event ValueChangedHandler<Point> PointOfInterestChanged;

        event ValueChangedHandler<double> ScaleChanged;

        Point PointOfInterest { get; set; }

        /// <summary>
        /// Expected to stay between ViewportConsts.MinScale and MaxScale.
        /// </summary>
        double Zoom { get; set; }

        bool IsFit { get; set; }

        /// <summary>
        /// Computes if the view can fit the available area
        /// </summary>
        /// <param name="viewportSize">View port available size.</param>
        /// <param name="imageSize">Image size.</param>
        /// <returns>True if can fit.</returns>
        bool CanFit(Size viewportSize, Size imageSize);

        /// <summary>
        /// Gets the necessary zoom value for this size, story inside the availaible area.
        /// </summary>
        /// <param name="viewportSize">View port available size.</param>
        /// <param name="imageSize">Image size.</param>
        /// <returns>The related zoom value.</returns>
        double GetFitZoomValue(Size viewportSize, Size imageSize);

        /// <summary>
        /// Gets the necessary zoom value for this size, story inside the availaible area.
        /// </summary>
        /// <param name="viewportSize">View port available size.</param>
        /// <param name="imageSize">Image size.</param>
        /// <returns>The related zoom value.</returns>
        double GetZoomValue(Size viewportSize, Size imageSize);
    }
}
