using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PostSharp.Patterns.Contracts;
using System.Windows;

namespace Solvanex.Correction.Noise.PreviewTool
{
    /// <summary>
    /// Allows the center of a loupe to be modified.
    /// </summary>
    public class LoupeCenterController : ILoupeCenterController
    {
        #region constructor

        /// <summary>
        /// The gauge loupe starts centred at (0.5, 0.5) in normalized coordinates.
        /// </summary>
        public LoupeCenterController([NotNull] IScreenHelper screenHelper, Size previewSize)
        {
            this.screenHelper = screenHelper;

            GaugeLoupeCenter = new Point(0.5, 0.5);

            PreviewSize = previewSize;
        }
        #endregion constructor

        #region ILoupeCenterController implementation

        #region public bool CanHandleLoupesOverlappingBoundaries

        /// <summary>
        /// Overlapping loupes are always refused.
        /// </summary>
        public bool CanHandleLoupesOverlappingBoundaries
        {
            get { return false; }
        }

        #endregion
        #region public Point CorrectedLoupeCenter

        /// <summary>
        /// Corrected position of the loupe at the current zoom factor.
        /// X and Y must be between 0 and 1.
        /// </summary>
        /// <returns>Position of the loupe, or null if there is no loupe.</returns>
        public Point? CorrectedLoupeCenter { get; private set; }

        #endregion

        #region public Point? UnsignalableLoupeCenter(Point? loupeCenter)

        /// <summary>
        /// Converts a loupeCenter point into an unsignalable point.
        /// </summary>
        /// <param name="loupeCenter">The loupeCenter to convert.</param>
        /// <returns>The converted unsignalable point.</returns>
        public Point? UnsignalableLoupeCenter(Point? loupeCenter)
        {
            // No conversion is made; the point comes back unchanged.
            return loupeCenter;
        }

        #endregion

        #region public bool UpdatePreviewImage(Size previewImageSize)

        /// <summary>
        /// Updates the preview image to a new size.
        /// Loupe regions must be recomputated.
        /// </summary>
        /// <param name="previewImageSize">New preview image size.</param>
        /// <returns>False if the operation takes too long.</returns>
        public bool UpdatePreviewImage(Size previewImageSize)
        {
            PreviewSize = previewImageSize;

            // A size change re-clamps the gauge loupe center against the new preview size.
            ManageGaugeLoupeCenter();

            return true;
        }

        #endregion

        #region public bool UpdatePreviewImage(int previewImageWidth, int previewImageHeight)

        /// <summary>
        /// Updates the preview image to a new size.
        /// Loupe regions must be recomputated.
        /// </summary>
        /// <param name="previewImageWidth">New preview image width.</param>
        /// <param name="previewImageHeight">New preview image height.</param>
        /// <returns>False if the operation takes too long.</returns>
        public bool UpdatePreviewImage(int previewImageWidth, int previewImageHeight)
        {
            return UpdatePreviewImage(new Size(previewImageWidth, previewImageHeight));
        }

        #endregion

        #region public bool UpdateLoupeCenter(Point? loupeCenter)

        /// <summary>
        /// Computes a new loupe orientation, taking into account the loupe center and the current orientation.
        /// The orientation must not be excessively changed.
        /// </summary>
        /// <param name="loupeCenter">Position of the center of the loupes. X and Y of this point must be between 0 and 1.</param>
        /// <returns>Elapsed time exceeded a reasonable delay.</returns>
        public bool UpdateLoupeCenter(Point? loupeCenter)
        {
            // The point is stored without clamping or orientation handling, and the method always
            // reports success.
            CorrectedLoupeCenter = loupeCenter;

            return true;
        }

        #endregion

        #region public bool ApplyImageOrientation(Orientation orientation)

        /// <summary>
        /// Layouts the whole preview image according to user orientation choice.
        /// </summary>
        /// <param name="orientation">new user orientation.</param>
        /// <returns>False if the operation takes too long.</returns>
        public bool ApplyImageOrientation(Orientation orientation)
        {
            // The orientation argument is ignored; only the gauge center is re-clamped.
            ManageGaugeLoupeCenter();
            return true;
        }

        #endregion

        #region public Point? RequestedLoupeCenter

        Point? ILoupeCenterController.RequestedLoupeCenter
        {
            get { return GaugeLoupeCenter; }
        }

        #endregion

        #region public void ResetUserOrientation()

        /// <summary>
        /// Reset the orientation to the base value : Normal.
        /// </summary>
        /// <returns>False if the operation takes too long.</returns>
        public bool ResetUserOrientation()
        {
            // Resets only the gauge center, without re-clamping against the current preview size.
            GaugeLoupeCenter = new Point(0.5, 0.5);

            return true;
        }

        #endregion

        #endregion ILoupeCenterController implementation

        #region private double ManagePositionFactor(double input)

        // returns the position factor. According to the current zoom, prevent from having black zones at left or right
        private double ManagePositionFactor(double previewImagePixelPosition, double availablePoints, double previewPixelSize)
        {
            // A screen size below half a pixel or no available points makes the factor fall back
            // to the center, 0.5.
            if (previewPixelSize < 0.5 || availablePoints < 1)
                return .5;

            // Shifts to pixel-center coordinates: position 0.5 becomes 0.
            var pixelPosition = previewImagePixelPosition - .5;
            // Example: 10 available points and a pixel size of 2 give 2 × 9 = 18 pixels.
            var availablePixels = previewPixelSize * (availablePoints - 1);

            // if preview image is smaller than rect-ROI, keep ROI in center
            if (availablePixels < 0.5)
                return .5;

            // Positions inside the first half pixel clamp to 0.5.
            if (pixelPosition < .5 * previewPixelSize)
                return .5;

            // Positions past the end clamp to availablePoints - 0.5, e.g. 9.5 for 10 points.
            if (pixelPosition > availablePixels + .5 * previewPixelSize)
                return availablePoints - .5;

            // Example: position 7.5 with pixel size 2 gives 7 / 2 + 0.5 = 4.
            return (pixelPosition / previewPixelSize) + .5;
        }

        #endregion private double ManagePositionFactor(double input)

        #region private void ManageGaugeLoupeCenter()

        /// <summary>
        /// Manage loupe center position when gauge loupe mode is active. Never out of the preview image.
        /// </summary>
        private void ManageGaugeLoupeCenter()
        {
            // Nothing happens when there is no gauge loupe center.
            if (GaugeLoupeCenter.HasValue)
            {
                Point screenSize = screenHelper.AvailableScreenSize;
                Point position = GaugeLoupeCenter.Value;

                // Each axis is scaled by the preview size and clamped on its own; the result is
                // stored in place of the normalized value.
                position.X = ManagePositionFactor(position.X * PreviewSize.Width, PreviewSize.Width, screenSize.X);
                position.Y = ManagePositionFactor(position.Y * PreviewSize.Height, PreviewSize.Height, screenSize.Y);

                GaugeLoupeCenter = position;
            }
        }

        #endregion private void ManageGaugeLoupeCenter()

        #region fields

        private readonly IScreenHelper screenHelper;

        #endregion fields

        #region properties

        #region public Point? GaugeLoupeCenter

        /// <summary>
        /// Position of the gauge-loupe center
        /// </summary>
        public Point? GaugeLoupeCenter { get; private set; }

        #endregion

        #region PreviewSize

        /// <summary>
        /// The size of the preview image.
        /// </summary>
        public Size PreviewSize { get; private set; }

        #endregion PreviewSize

        #endregion properties
    }
}
