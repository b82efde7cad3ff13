using System;
using LandeZa.OpticsPro.Interfaces.Metadata;

namespace LandeZa.OpticsPro.Helper
{
    /// <summary>
    /// Which message explains why an image cannot be processed: the reason's own description
    /// (Original), or, for a 32-bit process short of memory, the message for the image's kind.
    /// </summary>
    internal enum CannotProcessReasonCode
    {
        Original,
        NotEnoughMemoryRaw,
        NotEnoughMemoryJPEG,
        NotEnoughMemoryTIFF8,
        NotEnoughMemoryTIFF16
    }

    public partial class CannotProcessReasonHelper
    {
        /// <summary>
        /// Keeps one reason of a combination of flags, the first in the enum's order (e.g.
        /// ImageSizeTooSmall | FileNotFound gives ImageSizeTooSmall), so one description is shown.
        /// </summary>
        internal static CannotProcessReason ReduceToOnReason(CannotProcessReason reason)
        {
            foreach (CannotProcessReason flag in Enum.GetValues(typeof(CannotProcessReason)))
            {
                if (flag != CannotProcessReason.Undefined && (reason & flag) == flag)
                {
                    return flag;
                }
            }

            return reason;
        }
    }
}
