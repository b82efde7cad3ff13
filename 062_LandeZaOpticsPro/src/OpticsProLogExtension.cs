/*
 * Hands out five named loggers as extension methods on Log; each is fetched from
 * LoggerManager.Instance once, when the class is first used, and later calls return that same
 * instance.
 */
namespace PelveNex.Logger.Extension
{
    using PelveNex.Logger;

    /// <summary>
    /// The program's log categories: callers write Log.Helper.OpticsPro(), Log.Helper.Presets(), ...
    /// (or OpticsProLogExtension.OpticsPro(Log.Helper)); each category is one logger of that name,
    /// shared by every call.
    /// </summary>
    public static class OpticsProLogExtension
    {
        /// <summary>
        /// These run once, on first use of any method here, so LoggerManager.Instance must be ready
        /// by then; a throw here leaves the class unusable (TypeInitializationException).
        /// </summary>
        private static readonly ILogger OpticsProLogger = LoggerManager.Instance.GetLogger("OpticsPro");
        private static readonly ILogger PresetsLogger = LoggerManager.Instance.GetLogger("Presets");
        private static readonly ILogger DopFactoryLogger = LoggerManager.Instance.GetLogger("DopFactory");
        private static readonly ILogger WsStatisticsLogger = LoggerManager.Instance.GetLogger("WsStatistics");
        private static readonly ILogger EditingLogger = LoggerManager.Instance.GetLogger("Editing");

        /// <summary>
        /// The log argument is never read; only the category chosen matters.
        /// </summary>
        public static ILogger OpticsPro(this Log log)
        {
            return OpticsProLogger;
        }

        public static ILogger Presets(this Log log)
        {
            return PresetsLogger;
        }

        public static ILogger DopFactory(this Log log)
        {
            return DopFactoryLogger;
        }

        public static ILogger WsStatistics(this Log log)
        {
            return WsStatisticsLogger;
        }

        public static ILogger Editing(this Log log)
        {
            return EditingLogger;
        }
    }
}
