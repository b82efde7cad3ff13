namespace LandeZa.OpticsPro.Interfaces.UI
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Helper for screen properties.
    /// </summary>
    public interface IScreenHelper
    {
        /// <summary>
        /// Gets the scale factor of the current monitor
        /// </summary>
        float ScaleFactor { get; }

        /// <summary>
        /// Dpi-safe version of PointToScreen (start from WPF application origin)
        /// </summary>
        Point PointToScreenForCurrentDpi(Visual visual, Point visualPoint);
    }
}
