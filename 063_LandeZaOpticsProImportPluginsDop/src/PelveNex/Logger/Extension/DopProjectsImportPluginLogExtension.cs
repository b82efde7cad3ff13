/*
 * Hands out one shared logger named "DopProjectsImportPlugin", fetched once from LoggerManager and
 * returned by an extension method on Log.
 */
namespace PelveNex.Logger.Extension {
    using PelveNex.Logger;

    internal static class DopProjectsImportPluginLogExtension {

        private static readonly ILogger DopProjectsImportPluginLogger = LoggerManager.Instance.GetLogger("DopProjectsImportPlugin");

        public static ILogger DopProjectsImportPlugin(this Log logHelper) {
            return DopProjectsImportPluginLogger;
        }
    }
}
