using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.CorrectionEngine.Settings.Interfaces
{

    /// <summary>
    /// Exported shared module; the settings service imports every descriptor and reads the
    /// settings interface from its ICorrectionDescriptor&lt;T&gt;.
    /// </summary>
    [ExportModuleTypeAttribute]
    public interface ICorrectionDescriptor : ISharedModule
    {
    }

    /// <summary>
    /// TCorrection is the settings interface whose AppKit properties the descriptor brings.
    /// </summary>
    public interface ICorrectionDescriptor<TCorrection> : ICorrectionDescriptor
    {
    }

}
