/*
 * Measures the wall-clock seconds of calls to decorated methods into one shared dictionary.
 * OnEntry registers an unsignaled wait event before starting the stopwatch. OnExit stores the
 * elapsed time, then signals and removes the event. GetAnalytics waits for every call still
 * running, then returns the dictionary. The stopwatch and event are fields on the aspect, so they
 * hold the state of the current call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Solvanex.Analytics.Log;
using PostSharp.Aspects;

namespace Solvanex.Analytics.Attributes
{
    [Serializable]
    public class TrackStartupDurationAttribute : OnMethodBoundaryAspect
    {
        [NonSerialized]
        private Stopwatch stopWatch;

        [NonSerialized]
        private ManualResetEvent waitEvent;

        private readonly string propertyName;

        /// <summary>
        /// Shared by every method with this attribute; the first value stored for a key is kept.
        /// </summary>
        private static readonly Dictionary<string, object> AnalyticsValues = new Dictionary<string, object>();

        [NonSerialized]
        private static readonly List<WaitHandle> WaitEvents = new List<WaitHandle>();

        public TrackStartupDurationAttribute(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            this.propertyName = propertyName;
        }

        public override void OnEntry(MethodExecutionArgs args)
        {
            waitEvent = new ManualResetEvent(false);

            // Registered before timing starts, so a GetAnalytics call made during the method waits
            // for it.
            lock (WaitEvents)
            {
                WaitEvents.Add(waitEvent);
            }

            stopWatch = new Stopwatch();
            stopWatch.Start();

            base.OnEntry(args);
        }

        public override void OnExit(MethodExecutionArgs args)
        {
            base.OnExit(args);
            stopWatch.Stop();

            // The value is stored before the event is signaled, so a waiter in GetAnalytics always
            // finds it.
            AddAnalytics(stopWatch.Elapsed.TotalSeconds);

            // Signaling and removing under one lock means a snapshot holds either a signaled event
            // or none.
            lock (WaitEvents)
            {
                waitEvent.Set();
                WaitEvents.Remove(waitEvent);
            }
        }

        internal static IDictionary<string, object> GetAnalytics()
        {
            WaitHandle[] events = null;
            lock (WaitEvents)
            {
                // WaitAll can't handle no events.
                events = WaitEvents.ToArray();
            }

            if (events.Length > 0)
            {
                WaitHandle.WaitAll(events);
            }

            lock (AnalyticsValues)
            {
                // The lock covers only handing out the reference; callers receive the live
                // dictionary.
                return AnalyticsValues;
            }
        }

        private void AddAnalytics(double totalSeconds)
        {
            lock (AnalyticsValues)
            {
                // Example: propertyName "Init" and 1.5 seconds give key "Duration - Init" with
                // value 1.5; a later call with the same name only warns.
                var key = string.Format("Duration - {0}", propertyName);
                if (AnalyticsValues.ContainsKey(key))
                {
                    Log.AnalyticsLogExtension.Analytics(PelveNex.Logger.Extension.Log.Helper).Warn("Property '{0}' was already added. New value '{1}' is skipped", propertyName, totalSeconds);
                    return;
                }

                AnalyticsValues.Add(key, totalSeconds);
            }
        }
    }
}
