using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Perspective.Feature
{
    /// <summary>
    /// The restriction of the perspective (keystoning) palette and its parallel and rectangle tools: activated with any LandeZa ViewPoint licence (ViewPointAllFeature).
    /// </summary>
    [ExportModuleType]
    public interface IPerspectiveFeature : IRestrictedFeature
    {
    }
}
