namespace PelveNex.CorrectionEngine.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Engine;

    /// <summary>
    /// An output computed on the calling thread into a caller's pixel buffer (8-bit interleaved
    /// RGB, Width * 3 bytes a row). The agent keeps its lifetime.
    /// </summary>
    internal class SynchronousTarget : ISynchronousTarget
    {
        private readonly Agent agent;
        private Collection.Dictionary settings;

        internal SynchronousTarget(Agent agent, TargetMode mode, IDictionary<string, object> correctionSettings, IFilter filter)
        {
            this.agent = agent;
            Mode = mode;
            Filter = filter;
            settings = new Collection.Dictionary(correctionSettings ?? new Dictionary<string, object>());
        }

        public TargetMode Mode { get; private set; }

        public IFilter Filter { get; private set; }

        public bool ComputeOutputImage(uint left, uint top, ref IPixelData pixelData)
        {
            return ComputeOutputImage(0, left, top, ref pixelData, null);
        }

        public bool ComputeOutputImage(uint scale, uint left, uint top, ref IPixelData pixelData)
        {
            return ComputeOutputImage(scale, left, top, ref pixelData, null);
        }

        public bool ComputeOutputImage(uint left, uint top, ref IPixelData pixelData, IProgress progress)
        {
            return ComputeOutputImage(0, left, top, ref pixelData, progress);
        }

        /// <summary>
        /// Fills the buffer with the output from (left, top); the part of the buffer past the
        /// output's edge is left as it is. False when there is no buffer, the corner lies outside
        /// the output, the job is cancelled or the engine fails.
        /// </summary>
        public bool ComputeOutputImage(uint scale, uint left, uint top, ref IPixelData pixelData, IProgress progress)
        {
            if (pixelData == null || pixelData.Data == IntPtr.Zero || (progress != null && progress.TestCancel()))
            {
                return false;
            }

            try
            {
                using (LandeZa.Image output = agent.Render(scale, settings))
                {
                    if (left >= output.Width || top >= output.Height)
                    {
                        return false;
                    }

                    int width = (int)Math.Min((uint)pixelData.Width, output.Width - left);
                    int height = (int)Math.Min((uint)pixelData.Height, output.Height - top);
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(output.Pixels, (int)(((top + y) * output.Width + left) * 3), pixelData.Data + y * pixelData.Width * 3, width * 3);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Size ComputeOutputSize()
        {
            return ComputeOutputSize(0);
        }

        public Size ComputeOutputSize(uint scale)
        {
            return agent.ComputeOutputSize(scale);
        }

        public void UpdateParameters(IDictionary<string, object> correctionSettings)
        {
            if (correctionSettings == null)
            {
                throw new ArgumentNullException("correctionSettings");
            }

            settings = new Collection.Dictionary(correctionSettings);
        }
    }
}
