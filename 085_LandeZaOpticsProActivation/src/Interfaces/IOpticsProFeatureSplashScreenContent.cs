using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// Represents a splash screen description, usually displayed before optics pro starts
    /// </summary>
    [ExportModuleType]
    public interface IOpticsProFeatureSplashScreenContent : ISplashScreenContent
    {
        /// <summary>
        /// Returns true if the feature is installed (license available and valid), false otherwise.
        /// </summary>
        bool IsValid { get; }
    }
}
