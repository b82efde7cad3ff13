/*
 * Holds the one dust preview tool instance, looked up once from the service locator by its module
 * name "DustPreviewTool".
 */
namespace Solvanex.Correction.Dust.PreviewTools
{
    public static class DustTools
    {
        public static DustPreviewTool Tool { get; private set; }

        static DustTools()
        {
            // The cast throws if the module found is not a DustPreviewTool.
            Tool = (DustPreviewTool)PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<PelveNex.UI.Interfaces.IPreviewTool>("DustPreviewTool");
        }
    }
}
