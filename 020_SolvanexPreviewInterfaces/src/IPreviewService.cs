/*
 * Declares the preview service entry point. Given a preview source, it returns a preview, or a
 * scheduled preview when a processing scheduler is supplied.
 */
namespace Solvanex.Preview.Interfaces
{
    using Solvanex.Preview.Interfaces.Scheduler;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType(ModuleAccessType.Private)]
    [Service]
    public interface IPreviewService : IService
    {
        IPreview GetPreview(IPreviewSource previewSource);

        IScheduledPreview GetPreview(IPreviewSource previewSource, IProcessingScheduler scheduler);
    }
}
