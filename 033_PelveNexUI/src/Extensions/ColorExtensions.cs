/*
 * Converts colors between System.Drawing and WPF's System.Windows.Media in both directions by
 * copying the alpha, red, green and blue bytes unchanged.
 */
namespace PelveNex.UI.Extensions
{
    using DrawingColor = System.Drawing.Color;
    using WindowsMediaColor = System.Windows.Media.Color;

    public static class ColorExtensions
    {
        public static DrawingColor ToDrawingColor(this WindowsMediaColor color)
        {
            return DrawingColor.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static WindowsMediaColor ToWindowsMediaColor(this DrawingColor color)
        {
            return WindowsMediaColor.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
