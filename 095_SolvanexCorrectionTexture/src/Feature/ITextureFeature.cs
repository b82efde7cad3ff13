using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Texture.Feature
{
    /// <summary>
    /// The texture restriction (implemented by TextureFeature): activated with the Elite edition of
    /// FilmPack 4 or 5, or during an unexpired FilmPack 5 trial.
    /// </summary>
    [ExportModuleType]
    public interface ITextureFeature : IRestrictedFeature
    {
    }
}
