/*
 * Gives every call site one shared logger named "Facebook", reached as Log.Helper.Facebook() on
 * the host's log helper.
 */
using System.Diagnostics.CodeAnalysis;
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace FacebookExport.Utils
{
    [ExcludeFromCodeCoverage]
    internal static class LogExtensions
    {
        private static readonly ILogger logger = LoggerManager.Instance.GetLogger("Facebook");

        public static ILogger Facebook(this Log log)
        {
            return logger;
        }
    }
}
