namespace Solvanex.Export.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Solvanex.Export.Interfaces.Queue;

    using PelveNex;
    using PelveNex.Extensions;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using PelveNex.ViewModel;

    /// <summary>
    /// View model of the export queue popup: one <see cref="ExportViewModel"/> per job of the
    /// queue, kept in step with the queue while the popup is open.
    /// </summary>
    public class ExportProcessPopupViewModel : ViewModelBase
    {
        private readonly IExportQueue exportQueue;
        private readonly IExportQueueStatistics exportQueueStatistics;
        private readonly IDispatcherHelper dispatcherHelper;

        public ExportProcessPopupViewModel(IExportQueue exportQueue, IExportQueueStatistics exportQueueStatistics)
        {
            if (exportQueue == null)
            {
                throw new ArgumentNullException(nameof(exportQueue));
            }
            if (exportQueueStatistics == null)
            {
                throw new ArgumentNullException(nameof(exportQueueStatistics));
            }

            this.exportQueue = exportQueue;
            this.exportQueueStatistics = exportQueueStatistics;
            this.dispatcherHelper = SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance;
            this.Exports = new ObservableCollection<ExportViewModel>();

            this.UpdateExports();
            this.exportQueueStatistics.NumberOfExportChanged += this.OnNumberOfExportChanged;
        }

        public ObservableCollection<ExportViewModel> Exports { get; private set; }

        /// <summary>
        /// Set by the popup controller once the popup is open.
        /// </summary>
        public bool IsInitialized { get; set; }

        public override void Cleanup()
        {
            this.exportQueueStatistics.NumberOfExportChanged -= this.OnNumberOfExportChanged;
            this.Exports.ToArray().ForEach(x => x.Cleanup());
            this.Exports.Clear();
            base.Cleanup();
        }

        private void OnNumberOfExportChanged()
        {
            this.dispatcherHelper.DispatchAsync(this.UpdateExports);
        }

        /// <summary>
        /// Drops the view models of jobs that left the queue, adds one for each new job and
        /// refreshes them all.
        /// </summary>
        private void UpdateExports()
        {
            var jobs = this.exportQueue.ExportJobs.ToArray();

            foreach (var viewModel in this.Exports.Where(x => !jobs.Contains(x.ExportJob)).ToArray())
            {
                viewModel.Cleanup();
                this.Exports.Remove(viewModel);
            }

            foreach (var job in jobs.Where(j => this.Exports.All(x => x.ExportJob != j)))
            {
                this.Exports.Add(new ExportViewModel(job));
            }

            this.Exports.ForEach(x => x.Refresh());
        }
    }
}
