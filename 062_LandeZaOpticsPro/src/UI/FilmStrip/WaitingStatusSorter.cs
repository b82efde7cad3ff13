/*
 * Defines a shared MEF sorter part keyed on ExportStatusViewModel.IsWaiting.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    [DopItemSorterAttribute(16)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WaitingStatusSorter : DopItemSorterBase
    {
        /// <summary>
        /// The label joins the processing-status and idle texts with one space; WaitingFilter tests
        /// the same flag that this bool key reads.
        /// </summary>
        public WaitingStatusSorter()
            : base(String.Join(" ", Resources.BoxProcessingStatus, Resources.BatchIdle),
                (ExportStatusViewModel exportstatus) => exportstatus.IsWaiting)
        {
        }
    }
}
