using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Toning.Feature
{
    /// <summary>
    /// The toning restriction, implemented by <see cref="ToningFeature"/>: activated while a
    /// FilmPack of version 2 or later is valid. Shared, so the plug-in and its view models read the
    /// one instance.
    /// </summary>
    [ExportModuleType]
    public interface IToningFeature : IRestrictedFeature
    {
    }
}
