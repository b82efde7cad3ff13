using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Services
{
  /// <summary>
  /// Represents the global app startup service. Provides information about the startup time, etc.
  /// Be sure to handle potential null values and properly handle InvalidOperationExceptions in this type!
  /// </summary>
  [ServiceInitOrder(20u)]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class AppStartupService : IAppStartupService, PelveNex.Extensibility.IService, PelveNex.Extensibility.ISharedModule, PelveNex.Extensibility.IModuleBase, PelveNex.Extensibility.IExtension
  {
    /// <summary>
    /// Occurs when application has been fully started and is ready.
    /// </summary>
    public event Action ApplicationStarted;

    /// <summary>
    /// Converted to UTC so it can be subtracted from the DateTime.UtcNow values below.
    /// </summary>
    private readonly DateTime applicationStartTime = Process.GetCurrentProcess().StartTime.ToUniversalTime();
    /// <summary>
    /// Stays unset until OnApplicationStarted runs. The Wait calls block until then.
    /// </summary>
    private readonly ManualResetEventSlim applicationStartedEvent = new ManualResetEventSlim(false);
    private DateTime applicationStartedTime;

    /// <summary>
    /// Gets the startup time of the application since the process was started (wait until app was fully loaded!).
    /// </summary>
    /// <value>The startup time of the application.</value>
    public TimeSpan StartupDuration
    {
      get
      {
        // Blocks indefinitely, on any thread including the UI thread, if OnApplicationStarted is
        // never called.
        this.applicationStartedEvent.Wait();
        return this.applicationStartedTime - this.applicationStartTime;
      }
    }

    /// <summary>
    /// Gets the startup time of the app CLR (after the process was started, still available after app was fully loaded!)
    /// </summary>
    /// <value>The startup time of the app CLR.</value>
    public TimeSpan ClrStartupDuration
    {
      get
      {
        // The cast throws if Application.Current is null or is not of type App.
        return ((App) Application.Current).StartTime - this.applicationStartTime;
      }
    }

    /// <summary>
    /// Gets the duration of the current session (wait until app was fully loaded!).
    /// </summary>
    /// <value>The duration of the session since app startup.</value>
    public TimeSpan SessionDuration
    {
      get
      {
        this.applicationStartedEvent.Wait();
        return DateTime.UtcNow - this.applicationStartedTime;
      }
    }

    /// <summary>
    /// Determines whether this instance can close.
    /// </summary>
    /// <returns><c>true</c> if this instance can close; otherwise, <c>false</c>.</returns>
    public bool CanCloseService()
    {
      return true;
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    public void CloseService()
    {
    }

    /// <summary>
    /// Prepare the service.
    /// </summary>
    public void InitService()
    {
    }

    internal void OnApplicationStarted()
    {
      // The time is stored before Set so that released readers see it. StartupDuration on the next
      // line does not block because the event is already set.
      this.applicationStartedTime = DateTime.UtcNow;
      this.applicationStartedEvent.Set();
      Log.Helper.OpticsPro().Debug("Application startup time: {0:0} ms", this.StartupDuration.TotalMilliseconds);
      // Handlers run synchronously on the caller's thread.
      this.RaiseApplicationStarted();
    }

    private void RaiseApplicationStarted()
    {
      Action action = this.ApplicationStarted;
      if (action == null)
        return;
      action();
    }
  }
}
