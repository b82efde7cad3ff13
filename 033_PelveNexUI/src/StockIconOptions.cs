using System;

namespace PelveNex.UI
{
    /// <summary>
    /// Options to retrieve a stock icon
    /// </summary>
    [Flags]
    public enum StockIconOptions : uint
    {
        /// <summary>
        /// Small icon
        /// </summary>
        Small = 1u,

        /// <summary>
        /// Shell size icon
        /// </summary>
        ShellSize = 4u,

        /// <summary>
        /// Icon handle
        /// </summary>
        Handle = 256u,

        /// <summary>
        /// System image list index
        /// </summary>
        SystemIndex = 16384u,

        /// <summary>
        /// Link overlay
        /// </summary>
        LinkOverlay = 32768u,

        /// <summary>
        /// Selected state
        /// </summary>
        Selected = 65536u,
    }
}
