/*
 * A MEF part with shared creation policy that filters the processing list down to items whose
 * status is WAITING. It is labelled with the FilterProcessingWaiting resource and keyed
 * "WaitingFilter".
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip;
using LandeZa.OpticsPro.UI.Processing;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.ProcessTabView
{
    [ProcessingItemFilter(1)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WaitingFilterProcessingTab : ProcessingItemFilterBase
    {
        public WaitingFilterProcessingTab()
            : base(Resources.FilterProcessingWaiting, "WaitingFilter")
        {
        }

        /// <summary>
        /// The item's status is read again on every call, so results follow status changes whenever
        /// the filter is reapplied.
        /// </summary>
        protected override bool DoFilter(ProcessingItemViewModel itemViewModel)
        {
            return itemViewModel.GetProcessingItem().Status == ProcessingItemStatus.WAITING;
        }
    }
}
