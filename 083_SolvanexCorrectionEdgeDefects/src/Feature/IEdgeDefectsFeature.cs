using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.EdgeDefects.Feature
{
    /// <summary>
    /// The edge defects restriction (implemented by EdgeDefectsFeature): activated with the
    /// Ultimate edition of FilmPack 4 or 5, or during an unexpired FilmPack 5 Ultimate trial.
    /// </summary>
    [ExportModuleType]
    public interface IEdgeDefectsFeature : IRestrictedFeature
    {
    }
}
