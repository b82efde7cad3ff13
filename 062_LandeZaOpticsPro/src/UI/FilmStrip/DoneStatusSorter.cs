/*
 * Defines a shared MEF sorter part keyed on ExportStatusViewModel.IsDone.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(14)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DoneStatusSorter : DopItemSorterBase
    {
        /// <summary>
        /// The label joins the processing-status and processed texts with one space, and the key is
        /// a plain bool, so items split into done and not done.
        /// </summary>
        public DoneStatusSorter()
            : base(String.Join(" ", Resources.BoxProcessingStatus, Resources.BatchProcessed),
                (ExportStatusViewModel exportstatus) => exportstatus.IsDone)
        {
        }
    }
}
