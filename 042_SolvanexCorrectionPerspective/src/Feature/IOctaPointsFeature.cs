using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Perspective.Feature
{
    /// <summary>
    /// The restriction of the eight-points perspective tool: activated with a LandeZa ViewPoint 2 licence.
    /// </summary>
    [ExportModuleType]
    public interface IOctaPointsFeature : IRestrictedFeature
    {
    }
}
