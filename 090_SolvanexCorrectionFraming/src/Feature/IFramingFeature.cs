using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Framing.Feature
{
    /// <summary>
    /// The framing restriction (implemented by FramingFeature): activated with the Elite edition of
    /// FilmPack 4 or 5, or during an unexpired FilmPack 5 trial.
    /// </summary>
    [ExportModuleType]
    public interface IFramingFeature : IRestrictedFeature
    {
    }
}
