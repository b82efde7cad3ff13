/*
 * Correction-settings validator that, on each validation, writes the user's display color
 * preference into the given correction parameters through the shared IccHelper.Instance.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.UI;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Common;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Preview.Validators
{

    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType]
    public class DisplayIccValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get
            {
                return ValidatorCompatibility.All;
            }
        }

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // The data argument is not used, so only the stored display preference decides the
            // profile that is set.
            IccHelper.Instance.ApplyDisplayIcc(correctionsParameters);
        }
    }
}
