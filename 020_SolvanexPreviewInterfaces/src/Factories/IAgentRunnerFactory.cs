/*
 * Declares a privately exported factory that creates agent runners; unlike the agent factory, it
 * carries no Shared attribute.
 */
namespace Solvanex.Preview.Interfaces.Factories
{
    using PelveNex.CorrectionEngine.Interfaces.Agent;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType(ModuleAccessType.Private)]
    public interface IAgentRunnerFactory
    {
        IAgentRunner Create();
    }
}
