/*
 * Shared module that takes a set of correction settings and answers separately whether the Prime
 * and the High noise corrections are enabled.
 */
namespace LandeZa.OpticsPro.Interfaces.Helpers {
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface INoiseCorrectionHelper : ISharedModule {
        bool IsPrimeEnabled(ICorrectionSettings settings);
        bool IsHighEnabled(ICorrectionSettings settings);
    }
}
