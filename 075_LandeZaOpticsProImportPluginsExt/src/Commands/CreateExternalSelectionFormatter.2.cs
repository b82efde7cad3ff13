/*
 * Turns a progression's percentage into the localized progress message shown while an external
 * selection is created.
 */
using System.Globalization;
using LandeZa.OpticsPro.Interfaces.Progression;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Commands
{
    /// <summary>Create external selection formatter</summary>
    public class CreateExternalSelectionFormatter
    {
        public string FormatProgression([NotNull] IProgression progression)
        {
            // The "N" format groups digits and uses the current culture's decimal places, so 42.5
            // gives "42.50" under en-US.
            string percent = progression.PercentProgression.ToString("N", CultureInfo.CurrentCulture);
            // In the localized text, the percent placeholder becomes a literal % sign and
            // percentProgress becomes the formatted number.
            return PelveNex.LocalizationHelpers.i18n.LocalizationManager.GetInstance().GetStringAndReplaceParameters(@"k_DOP_DOPX_583_CreateExternalSelection", CultureInfo.CurrentCulture, @"percent", @"%", @"percentProgress", percent);
        }
    }
}
