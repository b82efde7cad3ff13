/*
 * Represents one export run held by the queue, tying a plugin to a session, with a weighted
 * progression, presentation data and the feature flags it uses. It can be executed, cancelled and
 * disposed, and IsExecuting reports its running state.
 */
using System;
using Solvanex.Export.Interfaces.ActionCommand;
using Solvanex.Export.Interfaces.Session;
using Solvanex.Export.Interfaces.Tasks;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Interfaces.Job
{
    public interface IExportJob : ICancellable, IDisposable
    {
        // Properties
        IExportPlugin Plugin { get; }

        IExportSession Session { get; }

        bool IsExecuting { get; }

        IWeightedProgression Progression { get; }

        IDescription Description { get; }

        IProgressionWindowOptions ProgressionWindowOptions { get; }

        IProgressionFormatter ProgressionFormatter { get; }

        IActionCommandDescriptor PostCommandDescriptor { get; }

        ExportFeature Features { get; }

        // Methods
        void Execute();
    }
}
