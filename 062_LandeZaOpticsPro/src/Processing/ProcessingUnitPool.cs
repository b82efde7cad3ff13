/*
 * Keeps a pool of external DopCor processing units, each started on its own port, and hands them
 * out matched to the item being processed. GetUnit first takes an idle unit, otherwise creates one
 * while the count is below the optimizer's target, otherwise blocks until a unit is returned or
 * the wait is cancelled. ReleaseUnit either puts a unit back or stops it, and may start a
 * replacement for a waiting caller. The unit count changes only in the started and exited handlers
 * attached in CreateNewUnit. InitAllUnits must run before GetUnit waits, since it creates the
 * cancellation source that DestroyAllUnits cancels.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.DopCor.Interfaces;
using PelveNex.DopCor.Remote;
using PelveNex.DopCor.Remote.Exceptions;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Processing
{
    using Services = PelveNex.Extensibility.Services;
    internal class ProcessingUnitPool
    {

        private static readonly object InitLock = new object();
        private static bool isInitialized;

        /// <summary>
        /// Idle started units ready to hand out; GetUnit takes from here, while ReleaseUnit and
        /// CreateNewUnit add to it.
        /// </summary>
        private readonly BlockingCollection<ProcessingUnit> availableDopCors;
        /// <summary>
        /// The process id cut to 16 bits, used as the first port GetAvailablePort tries; for
        /// example, id 70000 gives 70000 - 65536 = 4464.
        /// </summary>
        private readonly ushort processId;
        private readonly IProcessingOptimizer processingOptimizer;

        /// <summary>
        /// Tells ReleaseUnit that a GetUnit caller may be blocked on Take, so a stopped unit should
        /// be replaced.
        /// </summary>
        private bool isWaitingUnit;
        /// <summary>
        /// While set by DestroyAllUnits, ReleaseUnit only untracks units and neither stops nor
        /// re-pools them.
        /// </summary>
        private bool isDestroyingUnits;

        /// <summary>
        /// Number of started units, changed with Interlocked only in the unit event handlers.
        /// </summary>
        private int dopCorCount;
        /// <summary>
        /// Cancelling this wakes a GetUnit caller blocked on Take, which then returns null.
        /// </summary>
        private CancellationTokenSource cancellationToken;

        internal static IDopCorInitOptions GetDopCorInitOptions()
        {
            // Reads both settings on each call, so every new unit gets the current preferences;
            // CreateNewUnit then overrides thread count and pool size.
            return new DopCorInitOptionsImpl(Properties.Settings.Default.PrefsUseLegacyFilmpackColorHandling, Properties.Settings.Default.DopProcessCount);
        }

        public ProcessingUnitPool() :
            this(Services.Helper.ServiceLocator().GetModule<IProcessingOptimizer>())
        {
        }

        /// <summary>
        /// createUnitLock serializes create, release, destroy and init so dopCorCount and the flags
        /// are checked and acted on together; singleGetUnitLock admits one GetUnit caller at a
        /// time.
        /// </summary>
        private readonly object createUnitLock = new object();
        private readonly object singleGetUnitLock = new object();

        /// <summary>
        /// Units handed out by GetUnit and not yet released, kept so DestroyAllUnits can stop them
        /// too.
        /// </summary>
        private readonly List<ProcessingUnit> processingDopCors = new List<ProcessingUnit>();

        internal ProcessingUnitPool(IProcessingOptimizer processingOptimizer)
        {
            this.processingOptimizer = processingOptimizer;
            // Enforces a single pool per process; a second construction throws until DeInit clears
            // the flag.
            lock (InitLock)
            {
                if (isInitialized)
                    throw new InvalidOperationException("ProcessingUnitPool is already initialized");
                isInitialized = true;
            }

            processId = (ushort)Process.GetCurrentProcess().Id;
            availableDopCors = new BlockingCollection<ProcessingUnit>();
        }

        /// <summary>
        /// Give a new Dopcor initialized without picture<br/>
        /// Returns null when waiting for a unit is cancelled
        /// </summary>
        /// <returns>ready to use Dopcor</returns>
        public ProcessingUnit GetUnit(ProcessingItem itemToProcess)
        {
            // Because only one caller runs this loop at a time, at most one thread blocks on Take
            // while others wait on this lock.
            lock (singleGetUnitLock)
            {
                ProcessingUnit unit;

                while (true)
                {
                    if (!availableDopCors.TryTake(out unit))
                    {
                        lock (createUnitLock)
                        {
                            // Checks again under the lock, since ReleaseUnit may have added a unit
                            // after the first TryTake failed.
                            if (!availableDopCors.TryTake(out unit))
                            {
                                // Example: 2 units with an optimum of 3 creates one more; 3 with 3
                                // creates none. A created unit goes into the collection and is
                                // picked up by the Take below.
                                var optimalUnitCount = processingOptimizer.ComputeOptimalProcessingUnitCount(itemToProcess);
                                if (dopCorCount < optimalUnitCount)
                                {
                                    Log.Helper.Processing().Debug("Create new DopCor unit (Current units: {0}, Optimal units: {1})", dopCorCount, optimalUnitCount);
                                    CreateNewUnit(itemToProcess);
                                }                                
                            }

                            // Set under createUnitLock, so a unit that ReleaseUnit stops before the
                            // Take below is replaced for this caller.
                            if (unit == null)
                                isWaitingUnit = true;
                        }
                    }

                    if (unit != null)
                    {
                        // A taken unit that is not started is dropped here and the loop looks for
                        // another.
                        if (unit.IsStarted)
                        {
                            unit.IsReleased = false;

                            if (HasUnitOptimalSettings(unit, itemToProcess))
                            {
                                break;
                            }
                            else
                            {
                                // Stops the mismatched unit; with isWaitingUnit set this may
                                // create a replacement using this item's settings before the loop
                                // retries.
                                ReleaseUnit(unit, true, itemToProcess);
                            }
                        }
                    }
                    else
                    {
                        isWaitingUnit = true;
                        try
                        {                           
                            // Blocks until ReleaseUnit or CreateNewUnit adds a unit, or
                            // DestroyAllUnits cancels the token.
                            unit = availableDopCors.Take(cancellationToken.Token);
                            unit.IsReleased = false;

                            if (!HasUnitOptimalSettings(unit, itemToProcess))
                            {
                                ReleaseUnit(unit, true, itemToProcess);
                                continue;
                            }

                            isWaitingUnit = false;
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            isWaitingUnit = false;
                            // Null tells the caller the wait was cancelled; callers must check for
                            // it.
                            return null;
                        }
                    }
                }

                processingDopCors.Add(unit);

                return unit;
            }
        }

        private bool HasUnitOptimalSettings(ProcessingUnit unit, IProcessingItem itemToProcess)
        {
            // Both thread count and memory pool size must match the optimizer's values for this
            // item, so a unit built for a different item is replaced.
            return unit.Options.MaxProcessingThreads == this.processingOptimizer.GetOptimalProcessingThreadCount(itemToProcess) &&
                    unit.Options.AlgoMemoryPoolSize == this.processingOptimizer.GetOptimalAlgoPoolSize(itemToProcess);
        }

        /// <summary>
        /// Tells to the dopCor instance that he has finish his job.<br/>
        /// He will be available for other. He goes back to the pool of dopCor.
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="finishHim">If true, the dopCor have to exit. Usefull for long, big or uniqus dopcor process.</param>
        public void ReleaseUnit(ProcessingUnit unit, bool finishHim, ProcessingItem itemToProcess = null)
        {
            lock (createUnitLock)
            {
                // Makes release happen once: the exited handler also calls ReleaseUnit, and
                // returns here when the caller already released the unit.
                if (unit.IsReleased) return;
                unit.IsReleased = true;

                // itemToProcess is null when called from the exited handler, so the optimizer is
                // asked without an item.
                var optimalUnitCount = processingOptimizer.ComputeOptimalProcessingUnitCount(itemToProcess);
                var optimalThreadCount = processingOptimizer.GetOptimalProcessingThreadCount(itemToProcess);

                // Example: 4 units with an optimum of 3 sets overCount, so the unit is stopped and
                // not replaced.
                bool overCount = dopCorCount > optimalUnitCount;
                bool wrongThreadCount = unit.Options.MaxProcessingThreads != optimalThreadCount;

                Log.Helper.Processing().Debug("Release DopCor unit (overCount: {0}, wrongThreadCount: {1}, Current units: {2}, Optimal units: {3}, Current threads: {4}, Optimal threads: {5})",
                    overCount, wrongThreadCount, dopCorCount, optimalUnitCount, unit.Options.MaxProcessingThreads, optimalThreadCount);

                processingDopCors.Remove(unit);

                // During destroy the unit is only untracked; DestroyAllUnits stops units itself.
                if (isDestroyingUnits)
                    return;

                if (finishHim || !unit.IsStarted || overCount || wrongThreadCount)
                {
                    Log.Helper.Processing().Debug("Release DopCor unit : Stop");
                    // A stopped unit is not re-pooled; dopCorCount drops only when its exited
                    // handler runs.
                    unit.Stop();

                    // Attention, pour éviter un blocage sur this.GetUnit() il faut s'assuer qu'il ne timeout pas ou qu'il soit réveillé.
                    if (isWaitingUnit && !overCount)
                    {
                        Log.Helper.Processing().Debug("Release DopCor unit : Create new unit");
                        // Skipped when overCount is set, since the aim there is fewer units.
                        CreateNewUnit(itemToProcess);
                    }
                }
                else
                    availableDopCors.Add(unit);
            }
        }

        public void DestroyAllUnits()
        {
            lock (createUnitLock)
            {
                isDestroyingUnits = true;

                // Requires InitAllUnits first, as the token source is created there.
                cancellationToken.Cancel();

                foreach (var unit in availableDopCors)
                {
                    unit.Stop();
                }

                foreach (var unit in processingDopCors)
                {
                    unit.Stop();
                }
            }
        }

        public void InitAllUnits()
        {
            lock (createUnitLock)
            {
                // A cancelled source cannot be reset, so a fresh one is made for the next round of
                // waits.
                isDestroyingUnits = false;

                cancellationToken = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// Get next port available from basePort 
        /// </summary>
        internal static ushort GetAvailablePort(ushort basePort)
        {
            // Search free port for dopcor instance
            while (!IsPortAvailable(basePort) || !DopCorClient.IsPortAvailable(basePort))
            {
                // Each port must pass both the connect probe and DopCorClient's own check; for
                // example, base 5000 in use and 5001 free returns 5001.
                if (basePort == ushort.MaxValue)
                    throw new ProtocolViolationException("Unable to find available port");

                basePort++;
            }
            return basePort;
        }

        [Obsolete("Use only with unit tests")]
        internal static void DeInit()
        {
            // Lets tests construct another pool in the same process.
            isInitialized = false;
        }

        #region private

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Lots of external API")]
        private void CreateNewUnit(ProcessingItem itemToProcess = null)
        {
            // The cast relies on GetDopCorInitOptions creating a DopCorInitOptionsImpl, whose
            // settings are then set.
            var options = GetDopCorInitOptions() as DopCorInitOptionsImpl;

            options.MaxProcessingThreads = (ushort)processingOptimizer.GetOptimalProcessingThreadCount(itemToProcess);
            options.AlgoMemoryPoolSize = (ushort)processingOptimizer.GetOptimalAlgoPoolSize(itemToProcess);

            var newUnit = new ProcessingUnit(GetAvailablePort(processId), options);
            // ReleaseUnit runs before the decrement, so its overCount still counts the exiting
            // unit.
            newUnit.ProcessingUnitExited += (u) =>
            {                
                ReleaseUnit(u, true);
                Interlocked.Decrement(ref dopCorCount);
            };
            newUnit.ProcessingUnitStarted += (u) =>
            {
                Interlocked.Increment(ref dopCorCount);
            };

            // A unit that fails to start is not pooled, so a waiting caller keeps blocking until
            // another unit arrives or the wait is cancelled.
            if (newUnit.Start())
                availableDopCors.Add(newUnit);
            else
                Log.Helper.Processing().Error("Unable to start new ProcessingUnit");
        }

        private static bool IsPortAvailable(ushort port)
        {
            try
            {
                // A successful connect means something listens, so the port is taken; the three
                // connection exceptions mean nothing answered and the port is free.
                var client = new DopCorClient(port);
                client.Close();
                return false;
            }
            catch (ConnexionOpenException)
            {
                return true;
            }
            catch (ConnexionLostException)
            {
                return true;
            }
            catch (CommunicationException)
            {
                return true;
            }
        }
        #endregion private
    }
}
