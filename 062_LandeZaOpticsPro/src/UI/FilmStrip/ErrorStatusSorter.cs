/*
 * Defines a shared MEF sorter part keyed on ExportStatusViewModel.HasErrors.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(13)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ErrorStatusSorter : DopItemSorterBase
    {
        /// <summary>
        /// The label joins the processing-status and error texts with one space, and the bool key
        /// separates items with errors from those without.
        /// </summary>
        public ErrorStatusSorter()
            : base(String.Join(" ", Resources.BoxProcessingStatus, Resources.BatchError),
                (ExportStatusViewModel exportstatus) => exportstatus.HasErrors)
        {
        }
    }
}
