namespace Solvanex.Analytics.Log
{
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    /// <summary>
    /// Extension on Log, so callers can write Log.Helper.Analytics() to get the single logger named
    /// "Analytics".
    /// </summary>
    public static class AnalyticsLogExtension
    {
        /// <summary>
        /// The analytics logger.
        /// </summary>
        private static readonly ILogger AnalyticsLogger = LoggerManager.Instance.GetLogger("Analytics");

        /// <summary>
        /// Analytics Logger Extension method for use with class implementing <see cref="ILogHelper"/>.
        /// </summary>
        /// <param name="log">The log.</param>
        /// <returns>The <see cref="ILogger"/></returns>
        public static ILogger Analytics(this Log log)
        {
            // The Log argument is ignored; every call returns the same shared logger instance.
            return AnalyticsLogger;
        }
    }
}
