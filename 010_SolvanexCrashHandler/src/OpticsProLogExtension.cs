namespace Solvanex.CrashHandler
{
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    /// <summary>
    /// Define OpticsPro log category
    /// </summary>
    public static class OpticsProLogExtension
    {
        /// <summary>
        /// Lets callers write Log.Helper.CrashHandler(); every call returns the same cached logger.
        /// </summary>
        public static ILogger CrashHandler(this Log logHelper)
        {
            return CrashHandlerLogger;
        }

        /// <summary>
        /// The "CrashHandler" logger.
        /// </summary>
        private static readonly ILogger CrashHandlerLogger = LoggerManager.Instance.GetLogger("CrashHandler");
    }
}
