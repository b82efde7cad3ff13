/*
 * Defines film-strip filters that keep processing items by their status: processed OK, processed
 * with an error, or still running. A fourth filter matches every item but starts disabled, so
 * through the base Filter it rejects all until enabled. Each is a shared MEF part tagged with
 * ProcessingItemFilter and a number.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.UI.Processing;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.ProcessTabView
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ProcessingItemFilter(2)]
    public class ProcessedFilterProcessingTab : ProcessingItemFilterBase
    {
        public ProcessedFilterProcessingTab()
            : base(Resources.FilterProcessingDoneOk, "ProcessedFilter")
        {
        }

        protected override bool DoFilter(ProcessingItemViewModel itemViewModel)
        {
            return itemViewModel.GetProcessingItem().Status == ProcessingItemStatus.ProcessedOk;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [ProcessingItemFilter(3)]
    public class ProcessErrorFilterProcessingTab : ProcessingItemFilterBase
    {
        public ProcessErrorFilterProcessingTab()
            : base(Resources.FilterProcessingDoneError, "ProcessErrorFilter")
        {
        }

        protected override bool DoFilter(ProcessingItemViewModel itemViewModel)
        {
            return itemViewModel.GetProcessingItem().Status == ProcessingItemStatus.ProcessedError;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [ProcessingItemFilter(4)]
    public class RunningFilterProcessingTab : ProcessingItemFilterBase
    {
        public RunningFilterProcessingTab()
            : base(Resources.FilterProcessingRunning, "RunningFilter")
        {
        }
        protected override bool DoFilter(ProcessingItemViewModel itemViewModel)
        {
            return itemViewModel.GetProcessingItem().Status == ProcessingItemStatus.Processing;
        }
    }

    [PartCreationPolicy(CreationPolicy.Shared)]
    [ProcessingItemFilter(5)]
    public class ResetFilterProcessingTab : ProcessingItemFilterBase
    {
        public ResetFilterProcessingTab()
            : base(Resources.Reset, "ResetFilter")
        {
            // While disabled, the base Filter returns false before this DoFilter runs, so the
            // filter passes every item only once Enabled is set to true.
            this.Enabled = false;
        }

        protected override bool DoFilter(ProcessingItemViewModel itemViewModel)
        {
            return true;
        }
    }
}
