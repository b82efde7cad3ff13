/*
 * Defines a shared MEF sorter part keyed on ExportStatusViewModel.IsExporting.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(15)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RunningStatusSorter : DopItemSorterBase
    {
        /// <summary>
        /// The label joins the processing-status and processing texts with one space, and the bool
        /// key splits items still exporting from the rest.
        /// </summary>
        public RunningStatusSorter()
            : base(String.Join(" ", Resources.BoxProcessingStatus, Resources.BatchProcessing),
                (ExportStatusViewModel exportstatus) => exportstatus.IsExporting)
        {
        }
    }
}
