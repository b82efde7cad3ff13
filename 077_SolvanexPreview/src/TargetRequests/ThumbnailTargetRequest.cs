/*
 * A thumbnail target request with a fixed priority of 20 and a full-image region. Each
 * UpdateRequest recomputes the scale from the image size, a caller-set limit (4 by default) and a
 * threshold taken from the smaller side of the requested thumbnail size.
 */
using System;
using System.Drawing;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.Helpers;
using Solvanex.Preview.Interfaces;

namespace Solvanex.Preview.TargetRequests
{
    public class ThumbnailTargetRequest : ITargetRequest
    {
        internal const int TargetPriority = 20;

        private readonly uint scaleLimit;
        private readonly double sizeThreshold;
        private readonly IRegion region;

        public ThumbnailTargetRequest(Size sizeThreshold, uint scaleLimit = 4)
        {
            // Example: a threshold size of 200x150 gives 150.
            this.sizeThreshold = Math.Min(sizeThreshold.Width, sizeThreshold.Height);
            this.scaleLimit = scaleLimit;
            region = PelveNex.CorrectionEngine.Engine.Region.FullRoi;
            Priority = TargetPriority;
        }

        public int Priority { get; private set; }

        /// <summary>
        /// Stays 0 until UpdateRequest runs.
        /// </summary>
        public uint RequestedScale { get; private set; }

        public IRegion RequestedRegion
        {
            get { return region; }
        }

        public void UpdateRequest(Size size)
        {
            RequestedScale = EngineScalesHelper.Instance.GetOptimalBoundingScale(size, scaleLimit, sizeThreshold);
        }
    }
}
