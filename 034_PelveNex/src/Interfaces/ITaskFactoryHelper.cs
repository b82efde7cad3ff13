using System;
using System.Threading;
using System.Threading.Tasks;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace PelveNex.Interfaces
{
    /// <summary>
    /// Starts tasks on the default task factory (see PelveNex.Helpers.TaskFactoryHelper).
    /// </summary>
    [ExportModuleType]
    public interface ITaskFactoryHelper : ISharedModule
    {
        /// <summary>
        /// Overloads without a token start tasks that cannot be cancelled through this interface.
        /// </summary>
        Task StartNew(Action action);

        Task StartNew(Action action, CancellationToken cancellationToken);

        Task<TResult> StartNew<TResult>(Func<TResult> function);

        Task<TResult> StartNew<TResult>(Func<TResult> function, CancellationToken cancellationToken);
    }
}
