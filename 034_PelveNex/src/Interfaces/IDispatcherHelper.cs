using System;
using System.Windows.Threading;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// Runs actions on the UI thread (see PelveNex.Helpers.DispatcherHelper).
    /// </summary>
    [ExportModuleType]
    public interface IDispatcherHelper : ISharedModule
    {
        bool CheckAccess();

        /// <summary>
        /// Every dispatch method runs at Normal priority unless another priority is given.
        /// </summary>
        void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false);

        void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false);

        void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal);

        void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal);
    }
}
