/*
 * Supplies the texts for the import progress dialog: a fixed title from resources, no subtitle,
 * and a resource message filled with the whole-number completion percentage.
 */
using System;
using System.Globalization;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Properties;
using LandeZa.OpticsPro.Interfaces.Progression;
using PostSharp.Patterns.Contracts;


namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Commands {
    public class CreateExternalSelectionFormatter : IProgressionFormatter {
        public string FormatTitle(IProgression progression) {
            return Resources.ImportWindowTitle;
        }

        public string FormatSubtitle(IProgression progression) {
            // Returning null means no subtitle text is supplied.
            return null;
        }

        public string FormatProgression([NotNull] IProgression progression) {
            var message = Resources.ImportWindowMessage;

            // With Current 3 and Maximum 8, the ratio is 37.5. Math.Round rounds to even by
            // default, so this gives 38. A Maximum of zero yields NaN or infinity instead of
            // throwing.
            var percentage = Math.Round((100.0*progression.Current/progression.Maximum), 0);

            // The invariant culture keeps the number's formatting the same whatever the current
            // culture is.
            var result = string.Format(message, percentage.ToString(CultureInfo.InvariantCulture));

            return result;
        }
    }
}
