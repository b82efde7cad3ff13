/*
 * Keeps one external selection's name up to date while monitoring is on. StartMonitoring creates a
 * repeating timer whose Elapsed handler calls RefreshName, and StopMonitoring disposes that timer.
 * Both methods hold the same lock and test the timer field, so a second start adds no extra timer
 * and a stop without a start does nothing. A start after a stop builds a fresh timer. Elapsed runs
 * on a thread-pool thread, so a slow refresh can overlap the next tick, and a tick already running
 * can finish after StopMonitoring returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using Timer = System.Timers.Timer;

namespace LandeZa.OpticsPro.Database.Watchers
{
    /// <summary>
    /// Updates EFDOPExternalSelection when necessary
    /// </summary>
    public class ExternalSelectionWatcher : IDopListWatcher
    {
        // Refresh period in ms
        private const int RefreshPeriod = 10000;
        private readonly EFDOPExternalSelection externalSelection;
        private readonly object locker;
        private Timer refreshTimer;

        public ExternalSelectionWatcher([NotNull] EFDOPExternalSelection externalSelection)
        {
            locker = new object();

            if (externalSelection == null)
            {
                throw new ArgumentNullException("externalSelection");
            }

            this.externalSelection = externalSelection;
        }

        /// <see cref="IDopListWatcher.StartMonitoring"/>
        public void StartMonitoring()
        {
            lock (locker)
            {
                if (refreshTimer == null)
                {
                    // RefreshPeriod is 10000 ms, so the first refresh happens 10 seconds after the
                    // start, not at once.
                    refreshTimer = new Timer(RefreshPeriod);
                    refreshTimer.Elapsed += RefreshSelectionName;
                    // With AutoReset set, the timer fires every period until it is disposed,
                    // rather than once.
                    refreshTimer.AutoReset = true;
                    refreshTimer.Start();
                }
            }
        }

        /// <see cref="IDopListWatcher.StopMonitoring"/>
        public void StopMonitoring()
        {
            lock (locker)
            {
                if (refreshTimer != null)
                {
                    refreshTimer.Dispose();
                    refreshTimer = null;
                }
            }
        }

        private void RefreshSelectionName(object sender, ElapsedEventArgs e)
        {
            // This call is not made under locker, so it can run at the same moment as
            // StartMonitoring or StopMonitoring.
            externalSelection.RefreshName();
        }
    }
}
