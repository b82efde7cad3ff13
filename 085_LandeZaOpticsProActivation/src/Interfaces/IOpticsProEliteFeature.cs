using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// The OpticsPro Elite restriction: activated when the Elite edition is licensed or a trial
    /// runs.
    /// </summary>
    [ExportModuleType]
    public interface IOpticsProEliteFeature : IRestrictedFeature
    {
    }
}
