/*
 * An export unit of work with a progression and feature flags; WaitForCompletion defaults to -1,
 * the usual .NET infinite-timeout value.
 */
using Solvanex.Export.Interfaces.ExportItem;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Interfaces.Tasks
{
    public interface IExportTask
    {
        // Properties
        IProgression Progression { get; }

        ExportFeature Features { get; }

        // Methods
        void Execute();

        bool WaitForCompletion(int millisecondsTimeout = -1);

        void Cancel();
    }
}
