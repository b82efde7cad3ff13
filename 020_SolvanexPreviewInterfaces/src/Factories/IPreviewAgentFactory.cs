/*
 * Declares an internal shared factory that builds a preview agent for a preview source. One
 * overload takes no scheduler; the other ties the agent to a given processing scheduler.
 */
namespace Solvanex.Preview.Interfaces.Factories
{
    using Solvanex.Preview.Interfaces;
    using Solvanex.Preview.Interfaces.Scheduler;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType(ModuleAccessType.Private)]
    [Shared]
    internal interface IPreviewAgentFactory : ISharedModule
    {
        IPreviewAgent Create(IPreviewSource previewSource);

        IPreviewAgent Create(IPreviewSource previewSource, IProcessingScheduler scheduler);
    }
}
