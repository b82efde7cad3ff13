/*
 * Gives every caller one logger under the "ServiceLocator" category, created once at type
 * initialization; the extension ignores its Log argument.
 */
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace PelveNex.Extensibility
{
    internal static class LogHelperExtensibilityExtension
    {
        internal static readonly string LogCategory = "ServiceLocator";
        internal static readonly ILogger ExtensibilityLogger = LoggerManager.Instance.GetLogger(LogCategory);

        internal static ILogger Extensibility(this Log logHelper)
        {
            return ExtensibilityLogger;
        }
    }
}
