using System;
using System.Threading;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Activation.Restrictions
{
    /// <summary>
    /// Provides a base that may implement a <see cref="IRestriction"/>
    /// </summary>
    /// <typeparam name="TImplementation">The type of the class inheriting from <see cref="RestrictionBase{TImplementation}"/></typeparam>
    public abstract class RestrictionBase<TImplementation> : SingletonProviderBase<TImplementation> where TImplementation : class, new()
    {
        /// <summary>
        /// Signalled means restriction data may be read. Reset means a reload is in progress and
        /// readers must wait.
        /// </summary>
        private readonly ManualResetEventSlim activationEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestrictionBase{TImplementation}"/> class.
        /// </summary>
        /// <param name="activationService">The activation service from which <see cref="RestrictionBase{TImplementation}"/> will listen to for restriction model changes.</param>
        protected RestrictionBase([NotNull] IActivationService activationService)
        {
            // Starts signalled so reads made before the first reload do not block.
            activationEvent = new ManualResetEventSlim(true);

            // The reload events are internal to the concrete service, so other implementations of
            // the interface are rejected.
            var activationServiceForEvents = activationService as ActivationService;
            if (activationServiceForEvents == null) {
                throw new ArgumentException($"{nameof(activationService)} must be of type {typeof(ActivationService).Name}");
            }

            activationServiceForEvents.ReloadingInternal += OnActivationServiceReloadingInternal;
            activationServiceForEvents.ReloadedInternal += OnActivationServiceReloadedInternal;
        }

        protected T GetRestrictionData<T>(Func<T> action)
        {
            // Blocks indefinitely until ReloadedInternal fires, so a Reloading event without a
            // matching Reloaded event would hang every reader.
            activationEvent.Wait();
            return action();
        }

        private void OnActivationServiceReloadingInternal()
        {
            // Called at the start of a reload. Reads from any thread block from here on.
            activationEvent.Reset();
        }

        private void OnActivationServiceReloadedInternal()
        {
            // Releases every blocked reader at once.
            activationEvent.Set();
        }
    }
}
