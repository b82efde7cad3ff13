namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;
    using PelveNex.CorrectionEngine.Interfaces.Image;

    /// <summary>
    /// Describes a target image produced by a processing pipeline.
    /// </summary>
    public interface ITargetImage : IImage, IDisposable
    {
        /// <summary>
        /// Gets the underlying image.
        /// </summary>
        IImage Image
        {
            get;
        }

        /// <summary>
        /// Gets a sequence id that is incremented at each change in the pipeline.
        /// </summary>
        long SequenceId
        {
            // Compare with a stored value to detect a newer pipeline result for this image.
            get;
        }
    }
}
