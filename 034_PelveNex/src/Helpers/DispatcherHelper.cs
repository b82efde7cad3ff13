/*
 * Runs actions on the thread of the WPF application's dispatcher, reached through
 * Application.Current, which must exist when any method is called. Each method first asks the
 * dispatcher whether the caller is already on its thread and, if so, runs the action inline;
 * otherwise the async methods queue it with BeginInvoke and return at once, while the sync methods
 * block in Invoke until it has run.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using PelveNex.Interfaces;

namespace PelveNex.Helpers
{
    public class DispatcherHelper : SingletonProviderBase<DispatcherHelper, IDispatcherHelper>, IDispatcherHelper
    {
        public bool CheckAccess()
        {
            return Application.Current.Dispatcher.CheckAccess();
        }

        public void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false)
        {
            // forceAsync makes even a caller already on the dispatcher thread queue the action, so
            // it runs after the current dispatcher work instead of inside it.
            if (Application.Current.Dispatcher.CheckAccess() && !forceAsync)
            {
                action();
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(priority, action);
            }
        }

        public void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false)
        {
            if (Application.Current.Dispatcher.CheckAccess() && !forceAsync)
            {
                action(arg);
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(priority, action, arg);
            }
        }

        public void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(priority, action);
            }
        }

        public void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                action(arg);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(priority, action, arg);
            }
        }
    }
}
