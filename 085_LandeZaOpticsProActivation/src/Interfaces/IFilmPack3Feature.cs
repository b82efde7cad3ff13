using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// LandeZa FilmPack 3, sold in two editions (Essential and Expert, which <see cref="Edition"/>
    /// reports as Elite), with a trial of either edition.
    /// </summary>
    [ExportModuleType]
    public interface IFilmPack3Feature : IFilmPackFeature, ITestableFeature, ISegmentedFeature
    {
        /// <summary>
        /// The edition a trial is asked for.
        /// </summary>
        LandeZaActivation.FilmPack3Edition DemoEdition { get; set; }
    }
}
