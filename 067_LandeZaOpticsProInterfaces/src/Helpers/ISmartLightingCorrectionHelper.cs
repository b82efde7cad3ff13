/*
 * Defines the smart lighting versions that correction settings can select, and a shared module
 * that reads which version a settings object uses.
 */
namespace LandeZa.OpticsPro.Interfaces.Helpers {
    using System.ComponentModel;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// The Description text is the display label: Undefined shows as None, and each version member
    /// shows its number, so V9 shows as 9.
    /// </summary>
    public enum SmartLightingMode {
        [Description("None")]
        Undefined,
        [Description("10")]
        v10,
        [Description("9")]
        V9,
        [Description("7")]
        V7
    }

    [ExportModuleType]
    public interface ISmartLightingCorrectionHelper : ISharedModule {
        SmartLightingMode GetSmartLightingMode(ICorrectionSettings settings);
    }
}
