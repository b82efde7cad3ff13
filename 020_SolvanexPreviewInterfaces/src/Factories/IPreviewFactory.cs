/*
 * Declares the public shared factory that builds previews from a preview source. A second overload
 * also takes a processing scheduler.
 */
namespace Solvanex.Preview.Interfaces.Factories
{
    using Solvanex.Preview.Interfaces;
    using Solvanex.Preview.Interfaces.Scheduler;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType(ModuleAccessType.Private)]
    [Shared]
    public interface IPreviewFactory : ISharedModule
    {
        IPreview Create(IPreviewSource previewSource);

        IPreview Create(IPreviewSource previewSource, IProcessingScheduler processingScheduler);
    }
}
