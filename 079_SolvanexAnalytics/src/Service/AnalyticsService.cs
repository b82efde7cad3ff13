/*
 * Collects analytics and fans them out to every registered backend, gated by a data-collection
 * authorization flag that is read in InitService and updated through IsAuthorizedChanged. Most
 * tracking calls first gather values from the synchronous providers on the caller's thread. They
 * then queue a work item, and a BackgroundQueue adds values from the remaining providers and hands
 * the merged dictionary to a continuation that calls TrackValues on each backend. InitService must
 * run before any tracking call, because it creates the queue. "Session started" is pushed at most
 * once per instance, and "Session ended" is pushed in CloseService, which waits a bounded time for
 * the queue before stopping backends.
 */
namespace Solvanex.Analytics.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Solvanex.Analytics.Interfaces;
    using Solvanex.Analytics.Log;

    using LandeZa.OpticsPro.DopCommon.Extensions;
    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Extensibility.Attributes;
    using PelveNex.Logger.Extension;
    using PelveNex.Threading;

    using PostSharp.Patterns.Contracts;

    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceInitOrder(7)]
    [AnalyticsImplementation]
    internal partial class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// The default timeout that should be respected while closing the service to have time to send all exiting analytics.
        /// </summary>
        private const int DefaultCloseServiceTimeout = 5000;

        /// <summary>
        /// The list of <see cref="IAnalyticsBackend"/> to use to push analytics. 
        /// </summary>
        private readonly IEnumerable<Lazy<IAnalyticsBackend>> backends;

        /// <summary>
        /// The asynchrone analytics providers.
        /// </summary>
        private readonly IEnumerable<IAnalyticsProvider> asyncAnalyticsProviders;

        /// <summary>
        /// The synchrone analytics providers.
        /// </summary>
        private readonly IEnumerable<IAnalyticsProvider> syncAnalyticsProviders;
        
        /// <summary>
        /// Raises ApplicationStarted, which triggers the one-time startup analytics.
        /// </summary>
        private readonly IAppStartupService appStartupService;

        /// <summary>
        /// Supplies CanCollect, read once in InitService, and IsAuthorized, re-read on each
        /// IsAuthorizedChanged event.
        /// </summary>
        private readonly IDataCollectionSettings dataCollectionSettings;

        /// <summary>
        /// Passed to queue.WaitForCompletion in CloseService. The importing constructor uses 5000.
        /// </summary>
        private readonly int closeServiceTimeout;

        /// <summary>
        /// Each item holds three things: the compatibility used to query the asynchronous
        /// providers, the values already gathered from the synchronous providers, and the
        /// continuation that receives the merged dictionary.
        /// </summary>
        private BackgroundQueue<Tuple<ProviderCompatibility, IDictionary<string, object>, Action<IDictionary<string, object>>>> queue;

        /// <summary>
        /// While false, TrackEvent, TrackValue, TrackValues and TrackException return early and
        /// TrackDuration returns an empty aggregate. Backends are started and stopped as this flag
        /// flips.
        /// </summary>
        private bool isCollectAuthorized;

        /// <summary>
        /// Set on the first startup push and never cleared, so "Session started" goes out at most
        /// once even if authorization is turned off and on again.
        /// </summary>
        private bool hasAlreadyPushedStartupAnalytics;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticsService" /> class.
        /// </summary>
        /// <param name="backends">The <see cref="IAnalyticsBackend"/>.</param>
        /// <param name="allAnalyticsProviders">The analytics providers.</param>
        /// <param name="syncAnalyticsProviders">The synchrone analytics providers.</param>
        [ImportingConstructor]
        public AnalyticsService([ImportMany] IEnumerable<Lazy<IAnalyticsBackend>> backends, [ImportMany] IEnumerable<IAnalyticsProvider> allAnalyticsProviders, [ImportMany(typeof(ISynchronousAnalyticsProvider))] IEnumerable<IAnalyticsProvider> syncAnalyticsProviders, IAppStartupService appStartupService, IDataCollectionSettings dataCollectionSettings)
            : this(backends, allAnalyticsProviders, syncAnalyticsProviders, appStartupService, dataCollectionSettings, DefaultCloseServiceTimeout)
        {
        }

        public AnalyticsService([NotNull] IEnumerable<Lazy<IAnalyticsBackend>> backends, [NotNull] IEnumerable<IAnalyticsProvider> allAnalyticsProviders, [NotNull] IEnumerable<IAnalyticsProvider> syncAnalyticsProviders, [NotNull] IAppStartupService appStartupService, [NotNull] IDataCollectionSettings dataCollectionSettings, int closeServiceTimeout)
        {
            this.backends = backends;
            this.syncAnalyticsProviders = syncAnalyticsProviders;
            // Except drops every provider also imported as synchronous, so each provider sits in
            // only one group. Except is deferred, so the split is recomputed each time this
            // sequence is enumerated.
            this.asyncAnalyticsProviders = allAnalyticsProviders.Except(this.syncAnalyticsProviders);
            this.appStartupService = appStartupService;
            this.dataCollectionSettings = dataCollectionSettings;
            this.closeServiceTimeout = closeServiceTimeout;
        }

        public void InitService()
        {
            // The starting state comes from CanCollect, while later changes come from IsAuthorized
            // in OnCollectAuthorizedChanged.
            this.isCollectAuthorized = this.dataCollectionSettings.CanCollect;

            this.RegisterEvents();

            // Each added work item is handed to ProcessAnalyticsAsync. Every tracking path that
            // enqueues work depends on this queue existing.
            this.queue = new BackgroundQueue<Tuple<ProviderCompatibility, IDictionary<string, object>, Action<IDictionary<string, object>>>>(this.ProcessAnalyticsAsync, new ThreadPoolThreadProvider(), 1, false);

            if (this.isCollectAuthorized)
            {
                // When collection is not yet allowed, backends stay stopped here and
                // OnCollectAuthorizedChanged starts them later.
                this.CallBackends(x => x.Start());
            }
        }

        /// <summary>
        /// Determines whether [can close service].
        /// </summary>
        /// <returns>True if it's certain that service can be closed.</returns>
        public bool CanCloseService()
        {
            return true;
        }

        /// <summary>
        /// Closes the service.
        /// </summary>
        public void CloseService()
        {
            UnregisterEvents();

            if (isCollectAuthorized)
            {
                // Closing values are gathered synchronously but still sent through the queue, so
                // they are covered by the wait below.
                this.PushClosingAnalytics();
            }

            // The queue is disposed and backends stopped only when all queued work finished within
            // the timeout. On timeout, the remaining work is cancelled and the backends are left
            // running.
            if (this.TryWaitForCompletionQueue())
            {
                this.queue.Dispose();

                if (isCollectAuthorized)
                {
                    this.CallBackends(x => x.Stop());
                }
            }
        }

        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="key">The key.</param>
        public void TrackEvent(string key)
        {
            // Authorization is checked before the arguments, so a null key is silently ignored
            // while collection is off.
            if (!isCollectAuthorized)
            {
                return;
            }

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // The context is created on the caller's thread, so the event time is the time of the
            // call, not the time the queue processes it.
            var context = CreateContext();

            this.GetAnalyticsFromProvidersAsync(ProviderCompatibility.Runtime, d => this.CallBackendsTrackValues(key, d, context));
        }

        /// <summary>
        /// Tracks the value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void TrackValue(string key, object value)
        {
            if (!isCollectAuthorized)
            {
                return;
            }

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var context = CreateContext();

            // An IAnalyticsObject contributes its whole payload. Any other value goes under the
            // single key "Value", so TrackValue("Zoom", 3) sends {"Value": 3} merged with the
            // provider values.
            var values = new Dictionary<string, object>();
            var analyticsObject = value as IAnalyticsObject;
            if (analyticsObject != null)
            {
                values.AddRange(analyticsObject.GetAnalyticsPayload());
            }
            else
            {
                values["Value"] = value;
            }

            this.GetAnalyticsFromProvidersAsync(
                ProviderCompatibility.Runtime,
                d =>
                    {
                        // Caller values are added after the provider values, into the dictionary
                        // built by ProcessAnalyticsAsync.
                        d.AddRange(values);
                        this.CallBackendsTrackValues(key, d, context);
                    });
        }

        /// <summary>
        /// Tracks the values.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="values">The values.</param>
        public void TrackValues(string key, IDictionary<string, object> values)
        {
            this.TrackValues(key, values, this.CreateContext());
        }

        /// <summary>
        /// Tracks the exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public void TrackException(Exception exception)
        {
            if (!isCollectAuthorized)
            {
                return;
            }

            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            var context = CreateContext();

            // Exceptions skip the providers and the queue and go straight to the backends on the
            // caller's thread.
            this.CallBackends(x => x.TrackException(exception, context));
        }

        /// <summary>
        /// Tracks the duration.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public IAnalyticsStopWatch TrackDuration(string key)
        {
            // Unlike the other tracking methods, the key is validated even when collection is not
            // authorized.
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            var context = this.CreateContext();

            // When not authorized, the sequence is empty, so the aggregate's Dispose and Cancel do
            // nothing. The lazy sequence is only enumerated, starting each backend's stopwatch,
            // when the AggregateAnalyticsStopWatch constructor copies it into an array.
            var stopwatches = this.CallBackendsIfAuthorized(x => x.TrackDuration(key, context));
            return new AggregateAnalyticsStopWatch(stopwatches);
        }

        /// <summary>
        /// Tracks the values.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="values">The values.</param>
        /// <param name="context">The context.</param>
        private void TrackValues(string key, IDictionary<string, object> values, ITrackingContext context)
        {
            if (!isCollectAuthorized)
            {
                return;
            }

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // An empty dictionary is rejected as well as a null one.
            if (values == null || values.Count == 0)
            {
                throw new ArgumentNullException("values");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            this.GetAnalyticsFromProvidersAsync(ProviderCompatibility.Runtime, d =>
                        {
                            d.AddRange(values);
                            this.CallBackendsTrackValues(key, d, context);
                        });
        }

        private void CallBackendsTrackValues(string key, IDictionary<string, object> values, ITrackingContext context)
        {
            this.CallBackends(x => x.TrackValues(key, values, context));
        }

        private IEnumerable<T> CallBackendsIfAuthorized<T>(Func<IAnalyticsBackend, T> action)
        {
            return isCollectAuthorized ? this.CallBackends(action) : Enumerable.Empty<T>();
        }

        /// <summary>
        /// Execute an action on the backends
        /// </summary>
        /// <param name="action">The action.</param>
        private void CallBackends(Action<IAnalyticsBackend> action)
        {
            // Each backend's Lazy value is created on first use. A backend that throws is logged
            // at Debug level and skipped, so the rest still run.
            foreach (var backend in this.backends)
            {
                try
                {
                    action(backend.Value);
                }
                catch (Exception)
                {
                    Log.Helper.Analytics().Debug(string.Format("Could not send analytincs on backend {0}", backend.Value));
                }
            }
        }

        /// <summary>
        /// Execute an action on the backends and return result of each call.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action">The action.</param>
        private IEnumerable<T> CallBackends<T>(Func<IAnalyticsBackend, T> action)
        {
            // This iterator does nothing until it is enumerated, and it has no try/catch, so an
            // exception from one backend ends the enumeration for the backends after it.
            foreach (var backend in this.backends)
            {
                yield return action(backend.Value);
            }
        }

        private void PushStartupAnalytics()
        {
            if (this.hasAlreadyPushedStartupAnalytics)
            {
                return;
            }

            this.hasAlreadyPushedStartupAnalytics = true;

            var context = CreateContext();

            // The continuation re-enters the private TrackValues, which queues a second item. The
            // startup values therefore reach the backends merged with the Runtime provider values
            // as well.
            this.GetAnalyticsFromProvidersAsync(ProviderCompatibility.Startup, d => this.TrackValues("Session started", d, context));
        }

        private void PushClosingAnalytics()
        {
            var context = CreateContext();

            // Exit values are gathered from every provider on the closing thread. TrackValues then
            // queues them, where the Runtime values are merged in.
            var values = this.GetAnalyticsFromProviders(ProviderCompatibility.Exit);

            this.TrackValues("Session ended", values, context);
        }

        private IDictionary<string, object> GetAnalyticsFromProviders(ProviderCompatibility compatibility)
        {
            // Union combines the synchronous and asynchronous providers and drops duplicates.
            return GetAnalyticsFromProviders(compatibility, this.syncAnalyticsProviders.Union(this.asyncAnalyticsProviders));
        }

        private void GetAnalyticsFromProvidersAsync(ProviderCompatibility compatibility, Action<IDictionary<string, object>> continuationAction)
        {
            // Synchronous providers are queried on the caller's thread, before the item is queued.
            var syncAnalytics = GetAnalyticsFromProviders(compatibility, syncAnalyticsProviders);

            queue.AddWorkItem(new Tuple<ProviderCompatibility, IDictionary<string, object>, Action<IDictionary<string, object>>>(compatibility, syncAnalytics, continuationAction));
        }

        /// <summary>
        /// Runs from the queue. It completes the dictionary started by the synchronous providers
        /// and passes it to the continuation.
        /// </summary>
        private void ProcessAnalyticsAsync(IWorkItem<Tuple<ProviderCompatibility, IDictionary<string, object>, Action<IDictionary<string, object>>>> workItem)
        {
            var compatibility = workItem.Item.Item1;
            var syncAnalytics = workItem.Item.Item2;
            var continuationAction = workItem.Item.Item3;

            var asyncAnalytics = GetAnalyticsFromProviders(compatibility, this.asyncAnalyticsProviders);
            // Asynchronous values are added into the same dictionary after the synchronous ones.
            syncAnalytics.AddRange(asyncAnalytics);

            continuationAction(syncAnalytics);
        }

        private void RegisterEvents()
        {
            this.appStartupService.ApplicationStarted += OnApplicationStarted;
            this.dataCollectionSettings.IsAuthorizedChanged += OnCollectAuthorizedChanged;
        }

        private void UnregisterEvents()
        {
            this.appStartupService.ApplicationStarted -= OnApplicationStarted;
            this.dataCollectionSettings.IsAuthorizedChanged -= OnCollectAuthorizedChanged;
        }

        private void OnCollectAuthorizedChanged()
        {
            // Notifications that don't change the state are ignored, so backends are not started
            // or stopped twice.
            if (this.isCollectAuthorized == dataCollectionSettings.IsAuthorized)
            {
                return;
            }

            this.isCollectAuthorized = dataCollectionSettings.IsAuthorized;
            if (this.isCollectAuthorized)
            {
                this.CallBackends(x => x.Start());
                // If startup analytics were already pushed, re-authorizing only restarts the
                // backends.
                this.PushStartupAnalytics();
            }
            else
            {
                // Queued work is drained without a timeout before the backends stop. Queued
                // continuations call the backends without rechecking the flag.
                queue.WaitForCompletion();
                this.CallBackends(x => x.Stop());
            }
        }

        private void OnApplicationStarted()
        {
            // If collection is off at application start, the startup push waits until
            // authorization is granted.
            if (this.isCollectAuthorized)
            {
                PushStartupAnalytics();
            }
        }

        private ITrackingContext CreateContext()
        {
            // Each call gets a new TrackingContext stamped with DateTime.UtcNow.
            return new TrackingContext();
        }

        private bool TryWaitForCompletionQueue()
        {
            var isCompleted = queue.WaitForCompletion(this.closeServiceTimeout);
            if (!isCompleted)
            {
                // The count of remaining jobs is logged before CancelAll discards them.
                Log.Helper.Analytics().Warn("Unable to send all pending analytics while closing Analytics service. Remaining analytics: {0}", queue.JobsInProcessOrAwaiting);
                queue.CancelAll();
            }

            return isCompleted;
        }
    }
}
