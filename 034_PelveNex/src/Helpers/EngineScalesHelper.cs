using System.Drawing;

namespace PelveNex.Helpers
{
    /// <summary>
    /// Picks the engine scale to request for an image. A scale is a power-of-two reduction level of
    /// the engine: the output at scale s is the full size divided by 2^s (scale 0 is full size,
    /// scale 3 is an eighth of each side).
    /// </summary>
    public class EngineScalesHelper : SingletonProviderBase<EngineScalesHelper>
    {
        /// <summary>
        /// The smallest output whose longest side stays at or above dimension, so it is never shown
        /// enlarged, but never a scale under minimumScale. Example: 6000x4000 and 1024 give scale 2
        /// (1500 px); with minimumScale 3 it gives 3.
        /// </summary>
        public uint GetOptimalScale(Size size, uint minimumScale, double dimension)
        {
            uint scale = GetLargestScaleAtLeast(size, dimension);
            return scale < minimumScale ? minimumScale : scale;
        }

        /// <summary>
        /// As GetOptimalScale, but the scale is capped by scaleLimit rather than raised to a minimum:
        /// 6000x4000 and 256 give 4 (375 px), or scaleLimit when that is lower.
        /// </summary>
        public uint GetOptimalBoundingScale(Size size, uint scaleLimit, double dimension)
        {
            uint scale = GetLargestScaleAtLeast(size, dimension);
            return scale > scaleLimit ? scaleLimit : scale;
        }

        /// <summary>
        /// Lowers the scale so that the output of that size keeps at least one pixel on its shortest
        /// side: 300x200 allows scale 7 at most. An empty (not yet known) size leaves the scale as is.
        /// </summary>
        public uint RestrictScaleFromOutputSize(Size size, uint scale)
        {
            int shortestSide = System.Math.Min(size.Width, size.Height);
            if (shortestSide <= 0)
            {
                return scale;
            }

            uint largestScale = 0;
            while ((shortestSide >> (int)(largestScale + 1)) >= 1)
            {
                ++largestScale;
            }

            return scale > largestScale ? largestScale : scale;
        }

        /// <summary>
        /// The largest scale whose output's longest side is still at least dimension (and one pixel);
        /// 0 when even the full size is smaller.
        /// </summary>
        private static uint GetLargestScaleAtLeast(Size size, double dimension)
        {
            int longestSide = System.Math.Max(size.Width, size.Height);
            uint scale = 0;
            while (scale < 30)
            {
                int next = longestSide >> (int)(scale + 1);
                if (next < 1 || next < dimension)
                {
                    break;
                }

                ++scale;
            }

            return scale;
        }
    }
}
