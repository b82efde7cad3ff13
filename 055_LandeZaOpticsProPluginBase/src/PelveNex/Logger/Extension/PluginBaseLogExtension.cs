using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// Extension on Log so call sites can write Log.Helper.PluginBase() and get one shared logger.
    /// </summary>
    public static class PluginBaseLogExtension
    {
        /// <summary>
        /// Created once when the type initializes, so every call returns the same "PluginBase"
        /// logger.
        /// </summary>
        private static readonly ILogger PluginBaseLogger = LoggerManager.Instance.GetLogger("PluginBase");

        /// <summary>
        /// Gets a logger for the PluginBase.
        /// </summary>
        public static ILogger PluginBase(this Log logHelper)
        {
            return PluginBaseLogger;
        }
    }
}
