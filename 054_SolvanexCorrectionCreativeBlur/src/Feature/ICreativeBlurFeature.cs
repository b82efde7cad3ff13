using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.CreativeBlur.Feature
{
    /// <summary>
    /// The creative blur restriction (implemented by CreativeBlurFeature): activated with the Elite
    /// edition of FilmPack 4 or 5, or during an unexpired FilmPack 5 trial.
    /// </summary>
    [ExportModuleType]
    public interface ICreativeBlurFeature : IRestrictedFeature
    {
    }
}
