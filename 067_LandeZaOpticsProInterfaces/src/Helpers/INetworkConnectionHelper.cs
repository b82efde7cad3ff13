/*
 * Shared module exposing one read-only flag that tells whether the machine is connected to the
 * internet.
 */
namespace LandeZa.OpticsPro.Interfaces.Helpers {
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface INetworkConnectionHelper : ISharedModule {
        bool IsConnectedToInternet { get; }
    }
}
