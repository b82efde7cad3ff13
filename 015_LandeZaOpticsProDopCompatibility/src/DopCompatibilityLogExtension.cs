/*
 * Exposes the shared "Compatibility" logger as an extension on Log, so every caller of
 * Log.Helper.DopCompatibility() gets the same logger.
 */
using PelveNex.Logger;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.DopCompatibility.Common
{
    public static class DopCompatibilityLogExtension
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILogger DopCompatibilityLogger = LoggerManager.Instance.GetLogger("Compatibility");

        public static ILogger DopCompatibility(this Log logHelper)
        {
            return DopCompatibilityLogger;
        }
    }
}
