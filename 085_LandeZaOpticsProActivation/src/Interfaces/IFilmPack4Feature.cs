using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// LandeZa FilmPack 4, sold in two editions (Essential and Expert, which <see cref="Edition"/>
    /// reports as Elite).
    /// </summary>
    [ExportModuleType]
    public interface IFilmPack4Feature : IFilmPackFeature, ISegmentedFeature
    {
    }
}
