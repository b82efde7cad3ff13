// Written for the histogram palette's plug-in (HistogramCorrectionPlugin.cs): the counts of an
// image's red, green and blue values, 256 bins each, read pixel by pixel (the engine stand-in
// computes no histogram).
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace LandeZa.OpticsPro.UI.FineTune.Histogram
{
    internal class ImageHistogram
    {
        public readonly int[] Red = new int[256];
        public readonly int[] Green = new int[256];
        public readonly int[] Blue = new int[256];

        public static ImageHistogram Count(IImage image)
        {
            var histogram = new ImageHistogram();
            for (uint y = 0; y < image.Height; y++)
            {
                for (uint x = 0; x < image.Width; x++)
                {
                    PelveNex.Color color;
                    if (image.GetColorAtPoint(x, y, null, out color))
                    {
                        histogram.Red[color.R]++;
                        histogram.Green[color.G]++;
                        histogram.Blue[color.B]++;
                    }
                }
            }
            return histogram;
        }
    }
}
