namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using System.Diagnostics;

    /// <summary>
    /// Exported module that keeps two crash counters and increments them from a Process.
    /// ICrashHandlingService exposes the same two count properties.
    /// </summary>
    [ExportModuleType]
    public interface IDopCrashStatsCollector : ISharedModule
    {
        #region Properties

        int OpticsProCrashCount { get; }

        int DopCorCrashCount { get; }

        #endregion Properties


        #region Public Methods

        void IncrementCrashCounters(Process process);

        #endregion Public Methods
    }
}
