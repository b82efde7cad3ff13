/*
 * Runs work on the thread of one given WPF dispatcher, for callers on any thread. Each method
 * checks whether the current thread owns that dispatcher: if it does, the delegate runs inline at
 * once; if not, the async forms queue it with BeginInvoke and the sync forms block in Invoke until
 * it has run. Only the async forms take forceAsync, which queues the delegate even from the owning
 * thread.
 */
namespace LandeZa.OpticsPro.Services
{
    using System;
    using System.Windows.Threading;
    using PelveNex.Interfaces;

    /// <summary>
    /// The DispatcherHelper rules (inline on the dispatcher's own thread, queued otherwise) for a
    /// given dispatcher instead of the application's, e.g. a progress dialog running on its own
    /// thread.
    /// </summary>
    internal class CustomDispatcherHelper : IDispatcherHelper
    {
        private readonly Dispatcher dispatcher;

        public CustomDispatcherHelper(Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            this.dispatcher = dispatcher;
        }

        public bool CheckAccess()
        {
            return this.dispatcher.CheckAccess();
        }

        public void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false)
        {
            // With forceAsync the action is queued at the given priority even on the owning
            // thread, so it runs after the current call returns rather than inside it.
            if (this.dispatcher.CheckAccess() && !forceAsync)
            {
                action();
            }
            else
            {
                this.dispatcher.BeginInvoke(priority, action);
            }
        }

        public void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false)
        {
            if (this.dispatcher.CheckAccess() && !forceAsync)
            {
                action(arg);
            }
            else
            {
                this.dispatcher.BeginInvoke(priority, action, arg);
            }
        }

        public void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (this.dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // Invoke blocks the calling thread until the dispatcher has run the action, and an
                // exception thrown by the action reaches the caller.
                this.dispatcher.Invoke(priority, action);
            }
        }

        public void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (this.dispatcher.CheckAccess())
            {
                action(arg);
            }
            else
            {
                this.dispatcher.Invoke(priority, action, arg);
            }
        }
    }
}
