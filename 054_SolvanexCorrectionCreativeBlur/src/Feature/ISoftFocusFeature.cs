using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.CreativeBlur.Feature
{
    /// <summary>
    /// The soft focus mode restriction of the creative blur (implemented by SoftFocusFeature):
    /// activated with a valid FilmPack 5 Elite licence.
    /// </summary>
    [ExportModuleType]
    public interface ISoftFocusFeature : IRestrictedFeature
    {
    }
}
