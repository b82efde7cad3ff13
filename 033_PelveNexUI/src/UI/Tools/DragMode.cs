namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// The drag modes of a tool
    /// </summary>
    public enum DragMode
    {
        /// <summary>
        /// No drag
        /// </summary>
        None = 0,

        /// <summary>
        /// Normal drag
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Beginning of a free draw
        /// </summary>
        BeginFreeDraw = 2,

        /// <summary>
        /// Free draw
        /// </summary>
        FreeDraw = 3,
    }
}
