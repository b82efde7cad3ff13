/*
 * Mirrors export-queue progress on the Windows taskbar button. InitService subscribes to the
 * queue's export-count and progression events only when CoreHelpers.RunningOnWin7 and Enabled are
 * both true. Every event recomputes the display from the statistics: an error state if any
 * processing error exists, a percentage while exports remain, and no progress otherwise.
 * CloseService removes the same handlers.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Interfaces.Queue;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces.Processing;
using Solvanex.Processing;
using PelveNex.Logger.Extension;
using MS.WindowsAPICodePack.Internal;
using Microsoft.WindowsAPICodePack.Taskbar;

namespace LandeZa.OpticsPro.Processing
{
    [ServiceInitOrder(2100)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProcessingTaskbarNotification : IProcessingTaskbarNotification
    {
        /// <summary>
        /// Statistics of the export queue
        /// </summary>
        private readonly IExportQueueStatistics exportQueueStatistics;

        /// <summary>
        /// Boolean indicating if the service is enabled
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Boolean indicating if the Enabled value is used, used to throw exception
        /// if the value was requested but set modified after
        /// </summary>
        private bool enabledUsed;

        /// <summary>
        /// Both flags are captured once at construction, so a later change to the setting has no
        /// effect on this instance.
        /// </summary>
        private readonly bool processingTaskbarNotificationEnabled = LandeZa.OpticsPro.Properties.Settings.Default.ProcessingTaskbarNotificationEnabled;
        private readonly bool useTaskBarProgression = CoreHelpers.RunningOnWin7;

        #region constructors

        [ImportingConstructor]
        internal ProcessingTaskbarNotification(IExportQueueStatistics exportQueueStatistics)
        {
            if (exportQueueStatistics == null) throw new ArgumentNullException("exportQueueStatistics");

            this.exportQueueStatistics = exportQueueStatistics;

            // Set before anything reads Enabled, so the setter's guard cannot trip here.
            Enabled = processingTaskbarNotificationEnabled;
        }
        #endregion

        #region IDOPService methods
        public bool Enabled
        {
            get
            {
                // Reading latches the value: after the first read, including the one in
                // RegisterEvents, any set throws. This keeps the condition in UnregisterEvents
                // identical to the one in RegisterEvents, so it removes exactly the handlers that
                // were added.
                enabledUsed = true;
                return enabled;
            }
            set
            {
                if (enabledUsed) throw new Exception("Value can't be changed once used");
                enabled = value;
            }
        }

        /// <summary>
        /// Update Windows 7 taskbar to have the progression by task
        /// We have to assumpt that the Numbers of export changed event is called
        /// before the progression is modified
        /// </summary>
        private void UpdateProgression()
        {
            // The bar is visible while exports remain or any errors exist. Done 3 of 5 with no
            // errors shows the Normal state; 5 of 5 with no errors hides the bar; 5 of 5 with one
            // error stays visible in the Error state.
            bool taskbarProgressionShouldBeVisible = exportQueueStatistics.DoneExportsCount < exportQueueStatistics.TotalExportsCount || exportQueueStatistics.ProcessingErrorsCount != 0;

            if (taskbarProgressionShouldBeVisible)
            {
                SetProgressState(exportQueueStatistics.ProcessingErrorsCount > 0 ? TaskbarProgressBarState.Error : TaskbarProgressBarState.Normal);
                SetProgressValue(exportQueueStatistics.Progress.Current, exportQueueStatistics.Progress.Maximum);
            }
            else
            {
                SetProgressState(TaskbarProgressBarState.NoProgress);
            }
        }

        public void InitService()
        {
            RegisterEvents();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            UnregisterEvents();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Register the event needed to implement the taskbar progression
        /// </summary>
        private void RegisterEvents()
        {
            if (useTaskBarProgression && Enabled)
            {
                exportQueueStatistics.NumberOfExportChanged += OnNumberOfExportChanged;
                // One generic handler is instantiated for each event value type. Removal uses the
                // same instantiations, so the delegates compare equal and unsubscribe correctly.
                exportQueueStatistics.Progress.ProgressionMaximumChanged += OnProgressionChanged<IProgression, double>;
                exportQueueStatistics.Progress.ProgressionCurrentChanged += OnProgressionChanged<IProgression, double>;
                exportQueueStatistics.Progress.ProgressionStatusChanged += OnProgressionChanged<IProgression, ProgressionStatus>;
            }
        }

        /// <summary>
        /// Unregister the event needed to implement the taskbar progression
        /// </summary>
        private void UnregisterEvents()
        {
            if (useTaskBarProgression && Enabled)
            {
                exportQueueStatistics.NumberOfExportChanged -= OnNumberOfExportChanged;
                exportQueueStatistics.Progress.ProgressionMaximumChanged -= OnProgressionChanged<IProgression, double>;
                exportQueueStatistics.Progress.ProgressionCurrentChanged -= OnProgressionChanged<IProgression, double>;
                exportQueueStatistics.Progress.ProgressionStatusChanged -= OnProgressionChanged<IProgression, ProgressionStatus>;
            }
        }

        private void OnNumberOfExportChanged()
        {
            UpdateProgression();
        }

        /// <summary>
        /// Ignores sender and value; the display is always rebuilt from the current statistics.
        /// </summary>
        private void OnProgressionChanged<TSender, TField>(TSender sender, TField value)
        {
            UpdateProgression();
        }

        private void SetProgressState(TaskbarProgressBarState state)
        {
            try
            {
                TaskbarManager.Instance.SetProgressState(state);
            }
            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException from the taskbar is logged as a warning and not
                // rethrown, so a failed update never reaches the code that raised the event.
                Log.Helper.Processing().Warn(ex, "Failed to show progress bar");
            }
        }

        /// <summary>
        /// Converts current/maximum into a whole percentage, which is passed with a fixed maximum
        /// of 100. The cast truncates: for example, 37.5 of 150 gives 25, and a ratio of 99.9
        /// percent gives 99.
        /// </summary>
        private void SetProgressValue(double current, double maximum)
        {
            // Set windows progression bar
            var maxValue = (int)(current / maximum * 100);
            try
            {
                TaskbarManager.Instance.SetProgressValue(maxValue, 100);
            }
            catch (InvalidOperationException ex)
            {
                Log.Helper.Processing().Warn(ex, "Failed to show progress bar");
            }
        }
        #endregion
    }
}
