/*
 * Summarises the export queue: unsigned counts of exports, finished ones and processing errors, an
 * overall progression, per-export progressions, and an event when the export count changes.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces.Progression;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.Export.Interfaces.Job;

namespace Solvanex.Export.Interfaces.Queue
{
    [ExportModuleType]
    public interface IExportQueueStatistics : ISharedModule
    {
        // Events
        event System.Action NumberOfExportChanged;

        // Properties
        uint TotalExportsCount { get; }

        uint DoneExportsCount { get; }
        
        uint ProcessingErrorsCount { get; }

        IProgression Progress { get; }
        
        IEnumerable<IProgression> ExportProgressions { get; }
    }
}
