/*
 * Module contract for a validator that declares, as ValidatorCompatibility flags, the stages it
 * covers, and checks a parameter set against extra data.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.CorrectionEngine.Settings.Interfaces
{
    [ExportModuleTypeAttribute]
    public interface ICorrectionSettingsValidator : ISharedModule
    {

        ValidatorCompatibility Compatibility { get; }


        void ValidateSettings(ICorrectionsParameters correctionsParameters, object data);

    }

}
