/*
 * Turns selection changes and explicit requests into a delayed, asynchronous
 * CommandManager.InvalidateRequerySuggested call on the UI dispatcher. Requests go through a
 * background queue whose worker waits 100 ms before running the action. Each new request first
 * cancels the queued ones, so only work that is not cancelled during that wait invokes the action.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Threading;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// Centralize requerying commands when the ui should be refreshed
    /// </summary>
    [Export(typeof(IService)), PartCreationPolicy(CreationPolicy.Shared)]
    internal class CommandRefreshService : ICommandRefreshService
    {
        private const int InvalidateRequerySuggestedThreshold = 100;

        private readonly IDopSelectionManager selectionManager;
        private readonly BackgroundQueue<Action> actionBackgroundQueue;
        /// <summary>
        /// Defaults to dispatching InvalidateRequerySuggested asynchronously at Normal priority;
        /// the internal constructor lets a different action be supplied.
        /// </summary>
        private readonly Action action;

        [ImportingConstructor]
        public CommandRefreshService(IDopSelectionManager selectionManager)
            : this(selectionManager, () => DispatcherHelper.Instance.DispatchAsync(CommandManager.InvalidateRequerySuggested, DispatcherPriority.Normal, false))
        {
        }

        internal CommandRefreshService([NotNull] IDopSelectionManager selectionManager, [NotNull] Action action)
        {
            this.selectionManager = selectionManager;
            this.action = action;
            actionBackgroundQueue = new BackgroundQueue<Action>(ExecuteAction, new ThreadPoolThreadProvider(), 1u, false);
            RegisterEvents();
        }

        public void RequestCanExecuteRefresh()
        {
            // Cancelling before enqueuing means a burst of requests leaves at most the latest item
            // still valid.
            actionBackgroundQueue.CancelAll();
            actionBackgroundQueue.AddWorkItem(action);
        }

        public void InitService()
        {
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            // Unsubscribing first stops new requests before the queue is drained and disposed.
            UnregisterEvents();
            actionBackgroundQueue.WaitForCompletion();
            actionBackgroundQueue.Dispose();
        }

        private void ExecuteAction(IWorkItem<Action> workItem)
        {
            // This runs on a pool thread, so the delay does not block the UI; a cancellation that
            // arrives during the delay skips the action.
            Thread.Sleep(InvalidateRequerySuggestedThreshold);

            if (!workItem.IsCancelled)
            {
                workItem.Item();
            }
        }

        private void OnSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs args)
        {
            RequestCanExecuteRefresh();
        }

        private void RegisterEvents()
        {
            selectionManager.SelectedItemsChanged += OnSelectedItemsChanged;
        }

        private void UnregisterEvents()
        {
            selectionManager.SelectedItemsChanged -= OnSelectedItemsChanged;
        }
    }
}
