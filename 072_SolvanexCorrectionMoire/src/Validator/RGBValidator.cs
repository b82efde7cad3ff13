/*
 * Switches the moire correction off for items whose single source is not raw, both when an item is
 * loaded and when a preset, including the initial one, is applied. Data that is not an IDopItem,
 * or whose source is not a single source, is left untouched.
 */
using System.Runtime.CompilerServices;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

namespace Solvanex.Correction.Moire.Validator
{
    [Shared]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RGBValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility
        {
            get { return ValidatorCompatibility.WhenLoadingItem | ValidatorCompatibility.WhenApplyingPreset | ValidatorCompatibility.WhenApplyingInitialPreset; }
        }

        public void ValidateSettings(PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionsParameters correctionsParameters, object data)
        {
            var solvanexItem = data as IDopItem;
            if (solvanexItem != null)
            {
                var singleSource = solvanexItem.Source as IDopSingleSource;
                // Example: a non-raw single-source item with Active stored as true ends with
                // Active false, while a raw one keeps its value. The write happens whenever the
                // parameter has a value, whatever that value is.
                if ((singleSource != null) && (!singleSource.Metadata.IsRaw))
                {
                    var activationParameter = correctionsParameters.GetCorrectionParameter<IMoireCorrection>(c => c.Active);
                    if (activationParameter.HasValue)
                    {
                        activationParameter.SetValue(false);
                    }
                }
            }
        }
    }
}
