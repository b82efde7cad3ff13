/*
 * Adds an ExportPluginService() call on Services that resolves IExportPluginService through the
 * service locator.
 */
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Export.Service
{
    public static class ExportPluginServiceExtension
    {
        public static IExportPluginService ExportPluginService(this Services serviceHelper)
        {
            return Services.Helper.ServiceLocator().GetModule<IExportPluginService>();
        }
    }
}
