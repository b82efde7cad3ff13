/*
 * Keys by which the external selections list can be sorted.
 */
using PelveNex.LocalizationHelpers;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces
{
    public enum SortOrder
    {
        /// <summary>
        /// Shown with the label "Application".
        /// </summary>
        [LocalizableEnum("Application")]
        ApplicationName = 0,

        [LocalizableEnum("Date")]
        Date = 1,
    }
}
