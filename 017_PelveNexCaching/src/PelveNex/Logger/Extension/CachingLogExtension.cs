/*
 * Adds a Caching() accessor on Log returning one shared logger for the "Caching" category, created
 * once at type initialization.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    public static class CachingLogExtension
    {
        private static readonly string cachingCategory = "Caching";
        private static readonly ILogger CachingLogger = LoggerManager.Instance.GetLogger(cachingCategory);

        /// <summary>
        /// The logHelper argument only enables extension syntax and is not used.
        /// </summary>
        public static ILogger Caching(this Log logHelper)
        {
            return CachingLogger;
        }
    }
}
