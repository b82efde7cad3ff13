using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Filter.Feature
{
    /// <summary>
    /// The image tint (Filter) restriction, implemented by <see cref="FilterFeature"/>: activated
    /// while a FilmPack of version 2 or later is valid. Shared, so the plug-in and its view models
    /// read the one instance.
    /// </summary>
    [ExportModuleType]
    public interface IFilterFeature : IRestrictedFeature
    {
    }
}
