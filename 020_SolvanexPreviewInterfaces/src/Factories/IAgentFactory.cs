/*
 * Declares a shared factory that builds an engine agent from an image URI and a calibration
 * profile, the same two values an IPreviewSource carries.
 */
namespace Solvanex.Preview.Interfaces.Factories
{
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.CorrectionEngine.Interfaces.Calibration;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Uri;

    [ExportModuleType(ModuleAccessType.Private)]
    [Shared]
    public interface IAgentFactory : ISharedModule
    {
        IAgent Create(IDopUri imageUri, IProfile profile);
    }
}
