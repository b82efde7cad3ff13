/*
 * Creates the icon-cache and import-plugin loggers once, by name, when the type initializes. Each
 * Log extension ignores its argument and returns the matching shared logger.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    internal static class FSImportPluginLogExtension
    {
        private static readonly ILogger FSImportIconCacheLogger = LoggerManager.Instance.GetLogger("FSImportIconCache");

        public static ILogger FSImportIconCache(this Log logHelper)
        {
            return FSImportIconCacheLogger;
        }

        private static readonly ILogger FsImportPluginLogger = LoggerManager.Instance.GetLogger("FSImportPlugin");

        public static ILogger FSImportPlugin(this Log logHelper)
        {
            return FsImportPluginLogger;
        }
    }
}
