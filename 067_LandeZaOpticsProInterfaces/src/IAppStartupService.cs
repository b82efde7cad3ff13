namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.LocalizationHelpers;
    using System;

    /// <summary>
    /// Reports startup timings and session length for this process.
    /// </summary>
    [ExportModuleType]
    public interface IAppStartupService : IService
    {
        #region Events

        /// <summary>
        /// Raised when the application has finished starting.
        /// </summary>
        event Action ApplicationStarted;

        #endregion Events


        #region Properties

        /// <summary>
        /// Gets the time needed for the application to be ready after the main Window is dispalyed.
        /// </summary>
        /// <value>The startup duration.</value>
        TimeSpan StartupDuration { get; }

        /// <summary>
        /// Gets the time needed for the CLR to be ready.
        /// </summary>
        /// <value>The clr startup duration.</value>
        TimeSpan ClrStartupDuration { get; }

        /// <summary>
        /// Gets the current session duration.
        /// </summary>
        /// <value>The duration of the current session.</value>
        TimeSpan SessionDuration { get; }

        #endregion Properties
    }
}
