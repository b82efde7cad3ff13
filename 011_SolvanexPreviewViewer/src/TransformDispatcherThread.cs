/*
 * Creates a background STA thread that runs its own WPF dispatcher loop, and exposes that
 * dispatcher through IDispatcherHelper so callers can run work synchronously on it. Because the
 * export uses a shared creation policy, every importer in a container gets the same instance and
 * the same thread. The constructor waits until the new thread has published its Dispatcher, so
 * CheckAccess and DispatchSync are usable once construction returns.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows.Threading;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Interfaces;

namespace Solvanex.Preview.Viewer
{
  [ExportModuleType, PartCreationPolicy(CreationPolicy.Shared)]
  public class TransformDispatcherThread : IDispatcherHelper, ISharedModule
  {
    private readonly Dispatcher dispatcher;

    public TransformDispatcherThread()
    {
      this.dispatcher = this.CreateThreadAndGetDispatcher();
    }

    public bool CheckAccess()
    {
      return this.dispatcher.CheckAccess();
    }

    public void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false)
    {
      throw new NotSupportedException();
    }

    public void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false)
    {
      throw new NotSupportedException();
    }

    public void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      // Invoke blocks the caller until the action has finished on the transform thread, and
      // exceptions thrown by the action are rethrown to the caller.
      this.dispatcher.Invoke(priority, action);
    }

    public void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      this.dispatcher.Invoke(priority, action, arg);
    }

    private Dispatcher CreateThreadAndGetDispatcher()
    {
      Dispatcher dispatcher = null;
      using (var resetEvent = new ManualResetEventSlim())
      {
        var thread = new Thread(
          () =>
          {
            // CurrentDispatcher creates the dispatcher for this new thread; it is stored in the
            // captured local before Set, so Wait below only returns once the value is assigned.
            dispatcher = Dispatcher.CurrentDispatcher;
            resetEvent.Set();
            // Run pumps messages here for the whole life of the thread and does not return while
            // the loop is running.
            Dispatcher.Run();
          });

        thread.SetApartmentState(ApartmentState.STA);
        // As a background thread, the endless dispatcher loop does not keep the process alive at
        // shutdown.
        thread.IsBackground = true;
        thread.Name = "Transform Dispatcher";
        thread.Start();

        // Note:- This blocks the calling thread until the UI thread is setup
        // but ensures that we are good to go once we exit this block
        resetEvent.Wait(); 
      }

      return dispatcher;
    }
  }
}
