using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using PelveNex.Extensibility;
using PelveNex.Interfaces;

namespace PelveNex.Helpers
{
    /// <summary>
    /// provides means to start tasks with the default task factory using a generic-free interface
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TaskFactoryHelper : ITaskFactoryHelper
    {
        /// <summary>
        /// The default factory is cached once; because the class is shared, all importers use this
        /// one instance.
        /// </summary>
        readonly TaskFactory taskFactory;
        /// <summary>
        /// this constructor caches the result of Task.Factory
        /// </summary>
        public TaskFactoryHelper()
        {
            taskFactory = Task.Factory;
        }
        
        /// <summary>
        /// Task.Factory schedules on TaskScheduler.Current, so a call made from inside a task on
        /// another scheduler runs there, not necessarily on the thread pool.
        /// </summary>
        public Task StartNew(Action action)
        {
            return taskFactory.StartNew(action);
        }

        /// <summary>
        /// A token already cancelled yields a cancelled task without running the action.
        /// </summary>
        public Task StartNew(Action action, CancellationToken cancellationToken)
        {
            return taskFactory.StartNew(action, cancellationToken);
        }


        public Task<TResult> StartNew<TResult>(Func<TResult> function)
        {
            return taskFactory.StartNew(function);
        }

        public Task<TResult> StartNew<TResult>(Func<TResult> function, CancellationToken cancellationToken)
        {
            return taskFactory.StartNew(function, cancellationToken);
        }
    }
}
