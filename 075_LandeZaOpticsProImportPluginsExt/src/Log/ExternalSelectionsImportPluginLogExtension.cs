/*
 * Exposes one shared logger named "ExternalSelectionsImportPlugin" through an extension method on
 * Log, so every caller receives the same instance, created once when the type initializes.
 */
namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Log
{
    using PelveNex.Logger;
    using PelveNex.Logger.Extension;

    internal static class ExternalSelectionsImportPluginLogExtension
    {
        public static ILogger ExternalSelectionsImportPlugin(this Log logHelper)
        {
            return ExternalSelectionsImportPluginLogger;
        }

        private static readonly ILogger ExternalSelectionsImportPluginLogger = LoggerManager.Instance.GetLogger("ExternalSelectionsImportPlugin");
    }
}
