using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Correction.Contrast.Feature
{
    /// <summary>
    /// The FilmPack fine contrast restriction, implemented by <see cref="FpContrastFeature"/>:
    /// activated while FilmPack 5 is valid at its Elite edition. Written for the plug-in, the view
    /// model and the validator that read it; shared, so they read the one instance.
    /// </summary>
    [ExportModuleType]
    public interface IFpContrastFeature : IRestrictedFeature
    {
    }
}
