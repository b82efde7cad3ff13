/*
 * A target request that fits the preview to the largest screen. The threshold is the longest side
 * of any screen's bounds, and the region is always the full image. Each UpdateRequest asks
 * EngineScalesHelper for a bounding scale from the image size, ScaleLimit and that threshold.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Solvanex.Preview.Interfaces;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.Helpers;

namespace Solvanex.Preview.TargetRequests
{
    public class FitToScreenTargetRequest : ITargetRequest
    {
        private const uint ScaleLimit = 5;
        private readonly double sizeThreshold;

        public FitToScreenTargetRequest(int priority)
        {
            // Example: screens of 1920x1080 and 1080x1920 both give 1920.
            sizeThreshold = Screen.AllScreens.Max(s => Math.Max(s.Bounds.Width, s.Bounds.Height));
            RequestedRegion = PelveNex.CorrectionEngine.Engine.Region.FullRoi;
            Priority = priority;
        }

        public int Priority { get; private set; }

        /// <summary>
        /// Stays 0 until UpdateRequest is first called.
        /// </summary>
        public uint RequestedScale { get; private set; }

        public IRegion RequestedRegion { get; }

        public void UpdateRequest(Size size)
        {
            RequestedScale = EngineScalesHelper.Instance.GetOptimalBoundingScale(size, ScaleLimit, sizeThreshold);
        }
    }
}
