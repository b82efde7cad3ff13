using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// The Prime noise-removal restriction (implemented by the Noise correction): activated with
    /// the higher OpticsPro edition or during a trial.
    /// </summary>
    [ExportModuleType]
    public interface IPrimeFeature : IRestrictedFeature
    {
    }
}
