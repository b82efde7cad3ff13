using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// Log extension to access to Common project components loggers
    /// </summary>
    public static class CommonLogExtension
    {
        /// <summary>
        /// These loggers are resolved once, when the class is first used, and every call then
        /// returns the same shared instance. The Log argument is ignored.
        /// </summary>
        private static readonly ILogger AddinsLogger = LoggerManager.Instance.GetLogger("Addins");
        private static readonly ILogger IOLogger = LoggerManager.Instance.GetLogger("IO");
        private static readonly ILogger ImageLogger = LoggerManager.Instance.GetLogger("Image");
        private static readonly ILogger PropertiesLogger = LoggerManager.Instance.GetLogger("Properties");

        /// <summary>
        /// Gets addins logger.
        /// </summary>
        /// <param name="logHelper">Log instance</param>
        /// <returns>Addins logger</returns>
        public static ILogger Addins(this Log logHelper)
        {
            return AddinsLogger;
        }
        /// <summary>
        /// Gets IO logger.
        /// </summary>
        /// <param name="logHelper">Log instance</param>
        /// <returns>IO logger</returns>
        public static ILogger IO(this Log logHelper)
        {
            return IOLogger;
        }

        /// <summary>
        /// Gets image logger.
        /// </summary>
        /// <param name="logHelper">Log instance</param>
        /// <returns>Image logger</returns>
        public static ILogger Image(this Log logHelper)
        {
            return ImageLogger;
        }

        /// <summary>
        /// Gets properties logger.
        /// </summary>
        /// <param name="logHelper">Log instance</param>
        /// <returns>Properties logger</returns>
        public static ILogger Properties(this Log logHelper)
        {
            return PropertiesLogger;
        }
    }
}
