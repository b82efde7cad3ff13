/*
 * Adds DopCommon and WCF extension methods to Log that return loggers fetched once from
 * LoggerManager at type initialization. The Log argument is unused and only gives the methods
 * their call syntax.
 */
using PelveNex.Logger;

namespace PelveNex.Logger.Extension
{
    /// <summary>
    /// This class holds extension methods which provides access to loggers.
    /// </summary>
    public static class DopCommonLogExtension
    {
        private static readonly string dopCommonCategory = "DopCommon";
        private static readonly ILogger dopCommonLogger =
           LoggerManager.Instance.GetLogger(dopCommonCategory);

        public static ILogger DopCommon(this Log logHelper)
        {
            return dopCommonLogger;
        }
    }

    public static class WCFLogExtension
    {
        private static readonly ILogger WCFLogger = LoggerManager.Instance.GetLogger("WCF");
        public static ILogger WCF(this Log logHelper)
        {
            return WCFLogger;
        }
    }
}
