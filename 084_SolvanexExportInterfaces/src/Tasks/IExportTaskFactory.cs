/*
 * Creates export tasks for a session and reports whether its tasks take top priority.
 */
using Solvanex.Export.Interfaces.Session;

namespace Solvanex.Export.Interfaces.Tasks
{
    public interface IExportTaskFactory
    {
        bool IsHighestPriorityTask { get; }

        IExportTask Create(IExportSession exportSession);
    }
}
