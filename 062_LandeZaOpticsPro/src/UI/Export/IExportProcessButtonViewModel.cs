/*
 * Shared module exposing read-only export progress. It gives counts of total, finished and failed
 * exports, the elapsed time, whether progress is visible, and a progress value with its minimum
 * and maximum.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Extensibility;
using PostSharp.Patterns.Utilities;
using System;

namespace LandeZa.OpticsPro.UI.Export
{
    [ExportModuleType]
    public interface IExportProcessButtonViewModel : ISharedModule
    {
        uint TotalExportsCount { get; }
        uint DoneExportsCount { get; }
        uint ProcessingErrorsCount { get; }
        TimeSpan ElapsedTime { get; }
        bool IsProgressVisible { get; }
        double MinProgression { get; }
        double MaxProgression { get; }
        double CurrentProgression { get; }
    }
}
