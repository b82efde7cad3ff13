using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// Gives every caller one shared logger for the "SystemInfos" category, created once when the
    /// class is first used.
    /// </summary>
    public static class SystemInfosLogExtension
    {
        private static readonly string systemInfosCategory = "SystemInfos";
        private static readonly ILogger SystemInfosLogger = LoggerManager.Instance.GetLogger(systemInfosCategory);

        public static ILogger SystemInfos(this Log logHelper)
        {
            return SystemInfosLogger;
        }
    }
}
