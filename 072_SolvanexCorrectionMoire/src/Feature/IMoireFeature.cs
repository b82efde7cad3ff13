using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Moire.Feature
{
    /// <summary>
    /// The moire restriction (implemented by MoireFeature): activated with the Elite edition of
    /// OpticsPro or during a trial.
    /// </summary>
    [ExportModuleType]
    public interface IMoireFeature : IRestrictedFeature
    {
    }
}
