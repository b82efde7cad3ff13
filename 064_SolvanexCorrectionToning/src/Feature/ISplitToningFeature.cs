using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Toning.Feature
{
    /// <summary>
    /// The split toning restriction, implemented by <see cref="SplitToningFeature"/>: activated
    /// with a valid FilmPack 5 licence of the Elite edition. Read by the palette and by
    /// SplitToningValidator, which turns a stored split mode back into single toning without it.
    /// </summary>
    [ExportModuleType]
    public interface ISplitToningFeature : IRestrictedFeature
    {
    }
}
