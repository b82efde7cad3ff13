/*
 * Declares an internal shared factory that creates internal targets bound to a preview agent. Each
 * target carries a mode, a priority, correction settings and the target request. The second
 * overload also attaches a correction filter.
 */
namespace Solvanex.Preview.Interfaces.Factories
{
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Preview;

    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType(ModuleAccessType.Private)]
    [Shared]
    internal interface ITargetFactory : ISharedModule
    {
        IInternalTarget Create(IPreviewAgent previewAgent, TargetMode mode, int priority, ICorrectionSettings settings, ITargetRequest request);

        IInternalTarget Create(IPreviewAgent previewAgent, TargetMode mode, int priority, ICorrectionSettings settings, ITargetRequest request, ICorrectionFilter filter);
    }
}
