/*
 * Extension methods that set a Color or a SolidColorBrush to a random opaque color, drawing from
 * one shared Random.
 */
using System;
using System.Windows.Media;

namespace Solvanex.Viewer.Interfaces.Helpers
{
    public static class ColorExtension
    {
        private const int MinValue = 100;
        private const int MaxValue = 255;

        private static Random random = new Random();

        public static Color Random(this Color color)
        {
            // Color is a struct, so the caller's variable stays unchanged and only the returned
            // copy carries the new channels.
            color.A = MaxValue;
            // Next excludes its upper bound, so each channel falls in 100..254.
            color.R = (byte)random.Next(MinValue, MaxValue);
            color.G = (byte)random.Next(MinValue, MaxValue);
            color.B = (byte)random.Next(MinValue, MaxValue);

            return color;
        }

        public static SolidColorBrush Random(this SolidColorBrush brush)
        {
            brush.Color = Random(new Color());

            return brush;
        }
    }
}
