namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;

    /// <summary>
    /// Describes the quality of a preview.
    /// </summary>
    [Flags]
    public enum QualityMode
    {
        /// <summary>
        /// Default quality.
        /// </summary>
        Default = 6,

        /// <summary>
        /// Low quality.
        /// </summary>
        LowQuality = 2,

        /// <summary>
        /// High quality.
        /// </summary>
        HighQuality = 6,

        // The names the customize context's quality flags use: an optical (low quality) pass and
        // the committed pass.
        Optical = LowQuality,
        Commit = 4
    }
}
