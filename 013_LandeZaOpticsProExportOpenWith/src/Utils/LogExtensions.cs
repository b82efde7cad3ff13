/*
 * Gives callers a single shared logger named "OpenWithPlugin", reached as an extension on Log. The
 * same logger is returned whatever Log value is passed.
 */
namespace LandeZa.OpticsPro.Export.OpenWith.Utils
{
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    internal static class LogExtensions
    {
        private static readonly ILogger logger = LoggerManager.Instance.GetLogger("OpenWithPlugin");

        public static ILogger OpenWith(this Log log)
        {
            return logger;
        }
    }
}
