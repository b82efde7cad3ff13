using System;

namespace Solvanex.Export.Interfaces.Tasks
{
    /// <summary>
    /// A flags enum, easy way to check if a job has a feature or not
    /// </summary>
    [Flags]
    public enum ExportFeature
    {
        /// <summary>
        /// Values are powers of two so they can be combined.
        /// </summary>
        None = 0x0000,
        IsoUltra = 0x0002,
        SuperRaw = 0x0004
    }
}
