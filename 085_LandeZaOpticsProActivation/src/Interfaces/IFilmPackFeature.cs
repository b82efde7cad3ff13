using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// One version of LandeZa FilmPack. Every version is exported under this contract, so the
    /// palettes that any FilmPack unlocks import them all.
    /// </summary>
    [ExportModuleType]
    public interface IFilmPackFeature : IActivableFeature, IUpgradableFeature
    {
    }
}
