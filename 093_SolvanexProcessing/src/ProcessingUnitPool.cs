/*
 * Keeps a pool of DopCor processing units and hands one out per processing item. Each unit is a
 * separate DopCor process on its own port. GetUnit reuses a free unit whose thread count and
 * memory pool size match what the optimizer wants for the item's image format. If there is none,
 * it starts a new unit while the unit count is below the optimizer's count, or else blocks until
 * ReleaseUnit returns a unit or creates a replacement. Free units sit in a BlockingCollection, and
 * units handed out are tracked in a list guarded by createUnitLock, so DestroyAllUnits can stop
 * both.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Processing;
using PelveNex.DopCor.Interfaces;
using PelveNex.DopCor.Remote;
using PelveNex.DopCor.Remote.Exceptions;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using Solvanex.Processing.Properties;
using PostSharp.Patterns.Diagnostics;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Dop.Processing.Tests")]

namespace Solvanex.Processing
{
    internal class ProcessingUnitPool
    {
        #region Instance fields
        /// <summary>
        /// Started units that are free to hand out; a unit that stops while waiting here stays in
        /// it until GetUnit takes it, finds it not running and loops again.
        /// </summary>
        private readonly BlockingCollection<ProcessingUnit> availableDopCors;
        /// <summary>
        /// Starting port for the upward port search in CreateNewUnit.
        /// </summary>
        private readonly ushort processId;
        private readonly IProcessingOptimizer processingOptimizer;
        /// <summary>
        /// Set from when GetUnit finds no free unit until its Take returns. It tells ReleaseUnit to
        /// start a replacement after stopping a unit, so the waiting caller is not left blocked.
        /// </summary>
        private bool isWaitingUnit;
        /// <summary>
        /// While true, ReleaseUnit neither stops nor re-adds units; DestroyAllUnits sets it and
        /// InitAllUnits clears it.
        /// </summary>
        private volatile bool isDestroyingUnits;
        /// <summary>
        /// Number of started units, raised in CreateNewUnit and lowered by each unit's exit event,
        /// which a Process raises on a thread-pool thread, hence the Interlocked calls.
        /// </summary>
        private int dopCorCount;
        #endregion

        #region Static Fields
        private static readonly object InitLock = new object();
        #endregion

        #region Static Fields
        /// <summary>
        /// Process-wide flag, guarded by InitLock, that lets only one pool be constructed; a second
        /// constructor call throws until DeInit clears it.
        /// </summary>
        private static bool isInitialized = false;
        #endregion

        /// <summary>
        /// Default init options built from three application settings; CreateNewUnit casts the
        /// result back to DopCorInitOptionsImpl to override the thread count and pool size.
        /// </summary>
        static internal IDopCorInitOptions GetDopCorInitOptions()
        {
            return new DopCorInitOptionsImpl(Settings.Default.UseLegacyFilmpackColorHandling,
                Settings.Default.MaxDopCorProcesses,
                Settings.Default.DopCorTilePoolSize);
        }

        #region Constructors
        public ProcessingUnitPool() :
            this(Services.Helper.ServiceLocator().GetModule<IProcessingOptimizer>())
        {
        }

        #endregion

        /// <summary>
        /// Serialises unit creation, release and changes to processingDopCors; GetUnit and
        /// DestroyAllUnits take it inside singleGetUnitLock and nothing takes them the other way
        /// round, so the lock order stays fixed.
        /// </summary>
        private readonly object createUnitLock = new object();
        /// <summary>
        /// Lets only one GetUnit call search for or wait for a unit at a time, and it is held even
        /// while blocked in Take.
        /// </summary>
        private readonly object singleGetUnitLock = new object();

        /// <summary>
        /// Units currently handed out, kept so DestroyAllUnits can stop busy units too.
        /// </summary>
        private readonly List<ProcessingUnit> processingDopCors = new List<ProcessingUnit>();

        internal ProcessingUnitPool(IProcessingOptimizer processingOptimizer)
        {
            this.processingOptimizer = processingOptimizer;
            lock (InitLock)
            {
                if (isInitialized)
                {
                    throw new InvalidOperationException("ProcessingUnitPool is already initialized");
                }

                isInitialized = true;
            }
            // The process id is truncated to 16 bits for the port search; an id of 70000 gives
            // 4464.
            processId = (ushort)Process.GetCurrentProcess().Id;

            availableDopCors = new BlockingCollection<ProcessingUnit>();
        }

        #region Public API
        /// <summary>
        /// Get an available unit
        /// Can be null if no unit is available
        /// </summary>
        /// <param name="itemToProcess"></param>
        public ProcessingUnit GetUnit(IProcessingItem itemToProcess, CancellationToken cancellationToken)
        {
            ProcessingUnit dopCor;

            lock (singleGetUnitLock)
            {
                while (true)
                {
                    // This take is made without createUnitLock; on a miss it is retried under the
                    // lock, because another thread's release or creation may have refilled the
                    // collection in between.
                    if (!availableDopCors.TryTake(out dopCor))
                    {
                        // no dopCor...
                        // lock because we want to have one dopcor at one time
                        lock (createUnitLock)
                        {
                            if (!availableDopCors.TryTake(out dopCor))
                            {
                                // but maybe we could start one
                                var optimalDopCorCount = processingOptimizer.ComputeOptimalProcessingUnitCount(itemToProcess.ImageFormat);
                                // New units start only while the count is below the optimum; with
                                // 2 running and an optimum of 3 a third is started, and at 3 the
                                // caller falls through to waiting.
                                if (dopCorCount < optimalDopCorCount)
                                {
                                    Log.Helper.Processing().Debug("Create new DopCor unit (Current units: {0}, Optimal units: {1})", dopCorCount, optimalDopCorCount);
                                    CreateNewUnit(itemToProcess,cancellationToken);

                                    if (!availableDopCors.TryTake(out dopCor))
                                    {
                                        // CreateNewUnit logs and adds nothing when the process
                                        // fails to start, connect or initialize, so an empty
                                        // collection here means that attempt failed.
                                        throw new ConnexionOpenException("Unable to open connection");
                                    }
                                }
                            }

                            // Set under createUnitLock so a unit stopped by ReleaseUnit before Take
                            // is replaced for this caller.
                            if (dopCor == null)
                            {
                                isWaitingUnit = true;
                            }
                        }
                    }

                    // A unit that was taken but is no longer running is dropped, and the loop
                    // tries again.
                    if (dopCor != null)
                    {
                        if (dopCor.IsStarted)
                        {
                            // Cleared before use so that a later ReleaseUnit of this unit is not
                            // ignored as a duplicate.
                            dopCor.IsReleased = false;
                            if(HasUnitOptimalSettings(dopCor, itemToProcess))
                                break;
                                
                            // A unit built for other settings is stopped through finishHim, and
                            // the loop then looks for or creates a matching one.
                            ReleaseUnit(dopCor, true, itemToProcess);
                        }
                        // else, the dopcor unit is stopped. Another one will come.
                    }
                    else
                    {
                        isWaitingUnit = true;

                        try
                        {
                            // The blocking wait runs without createUnitLock, so ReleaseUnit on
                            // other threads can still return or create units; a cancelled token
                            // ends the wait with OperationCanceledException, caught below.
                            dopCor = availableDopCors.Take(cancellationToken); // BLOCKING operation
                            dopCor.IsReleased = false;

                            // The item may have been cancelled during the wait, and then the unit
                            // is stopped rather than returned to the pool.
                            if (itemToProcess.Status == ProcessingItemStatus.Cancelled)
                            {
                                ReleaseUnit(dopCor, true);
                                return null; // Processing just has to be canceled
                            }

                            // Reserved processing unit maybe not optimized for item
                            // So we recreate it
                            if (!HasUnitOptimalSettings(dopCor, itemToProcess))
                            {
                                ReleaseUnit(dopCor, true, itemToProcess);
                                continue;
                            }
                            
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            return null; // Processing just has to be canceled
                        }
                        finally
                        {
                            // Cleared on every way out of the wait, including continue, break,
                            // return and exceptions, so ReleaseUnit stops making replacements once
                            // no caller is waiting.
                            isWaitingUnit = false;
                        }
                    }
                };

                lock (createUnitLock)
                {
                    // Added under createUnitLock because ReleaseUnit removes from the same list
                    // under that lock.
                    processingDopCors.Add(dopCor);
                }
                return dopCor;
            }
        }

        private bool HasUnitOptimalSettings(ProcessingUnit unit, IProcessingItem itemToProcess)
        {
            var imageFormat = itemToProcess.ImageFormat;
            // A unit matches only when both its thread count and its memory pool size equal the
            // optimizer's values for the item's format.
            return (unit.Options.MaxProcessingThreads == processingOptimizer.GetOptimalProcessingThreadCount(imageFormat)) && (unit.Options.AlgoMemoryPoolSize == processingOptimizer.GetOptimalAlgoPoolSize(imageFormat));
        }

        /// <summary>
        /// Release the unit
        /// </summary>
        /// <param name="unit">The used dopcor</param>
        /// <param name="finishHim">Stop the dopcor unit</param>
        /// <param name="itemToProcess"></param>
        public void ReleaseUnit(ProcessingUnit unit, bool finishHim, IProcessingItem itemToProcess = null)
        {
            lock (createUnitLock)
            {
                // A second release of the same unit does nothing until GetUnit hands it out again
                // and clears the flag.
                if (unit.IsReleased)
                {
                    return;
                }

                // Without an item, the optimizer is called with a null format.
                IProcessingImageFormat imageFormat = null;
                if (itemToProcess != null)
                {
                    imageFormat = itemToProcess.ImageFormat;
                }

                unit.IsReleased = true;
                var optimalDopCorCount    = processingOptimizer.ComputeOptimalProcessingUnitCount(imageFormat);
                var optimalThreadPoolSize = processingOptimizer.GetOptimalProcessingThreadCount(imageFormat);
                var isOverCount           = dopCorCount > optimalDopCorCount;
                var wrongThreadPoolSize   = unit.Options.MaxProcessingThreads != optimalThreadPoolSize;
                Log.Helper.Processing().Debug("Release DopCor unit (overCount: {0}, wrongThreadCount: {1}, Current units: {2}, Optimal units: {3}, Current threads: {4}, Optimal threads: {5})", isOverCount, wrongThreadPoolSize, dopCorCount, optimalDopCorCount, unit.Options.MaxProcessingThreads, optimalThreadPoolSize);
                processingDopCors.Remove(unit);

                // After DestroyAllUnits, a released unit is neither stopped nor returned to the
                // free collection until InitAllUnits clears the flag.
                if (isDestroyingUnits)
                {
                    return;
                }

                // The unit is stopped on request, when it no longer runs, when the pool holds more
                // units than optimal, or when its thread count differs; with 4 units and an
                // optimum of 3 it is stopped and no replacement is made.
                if (finishHim || !unit.IsStarted || isOverCount || wrongThreadPoolSize)
                {
                    Log.Helper.Processing().Debug("Release DopCor unit : Stop");
                    unit.Stop();
                    // A waiting GetUnit call gets a replacement unless the pool is over count; it
                    // uses the item's optimal settings or, without an item, the stopped unit's own
                    // thread count and pool size.
                    if (isWaitingUnit && !isOverCount)
                    {
                        Log.Helper.Processing().Debug("Release DopCor unit : Create new unit");
                        if(itemToProcess == null)
                            CreateNewUnit(unit.Options.MaxProcessingThreads, unit.Options.AlgoMemoryPoolSize);
                        else
                            CreateNewUnit(itemToProcess);
                    }
                }
                else
                {
                    // The unit is reused as is, and a GetUnit call blocked in Take can pick it up
                    // at once.
                    availableDopCors.Add(unit);
                }
            }
        }

        public void DestroyAllUnits()
        {
            // Takes both locks in the same order as GetUnit, so it waits for any GetUnit call in
            // progress to return.
            lock (singleGetUnitLock)
            {
                lock (createUnitLock)
                {
                    isDestroyingUnits = true;
                ProcessingUnit dopCorUnit;
                while(availableDopCors.TryTake(out dopCorUnit))
                {
                    // Stop on a unit whose process already exited only logs a warning.
                    dopCorUnit.Stop();
                }

                foreach (var dopCor in processingDopCors)
                {
                    dopCor.Stop();
                }

                // dopCorCount is not reset here; it is lowered only by the units' exit events.
                processingDopCors.Clear();
            }
        }
        }

        public void InitAllUnits()
        {
            lock (createUnitLock)
            {
                // Lets ReleaseUnit stop and recycle units again after DestroyAllUnits.
                isDestroyingUnits = false;
            }
        }


        internal static ushort GetAvailablePort(ushort basePort)
        {
            // A port counts as free only when no connection opens on it and DopCorClient's own
            // check agrees; the search walks upward one port at a time.
            while ((!IsPortAvailable(basePort) || !DopCorClient.IsPortAvailable(basePort)))
            {
                // Checked before the increment, so a search reaching 65535 throws instead of
                // wrapping to 0.
                if (basePort == ushort.MaxValue)
                {
                    throw new ProtocolViolationException("Unable to find available port");
                }

                basePort++;
            }

            return basePort;
        }
        #endregion

        #region Private functions
        private void CreateNewUnit(ushort maxProcessingThreads, ushort algoPoolSize, CancellationToken cancellationToken = new CancellationToken())
        {
            // Starts from the settings-based options and overrides only the thread count and
            // memory pool size.
            var options = ((DopCorInitOptionsImpl)GetDopCorInitOptions());
            options.MaxProcessingThreads = maxProcessingThreads;
            options.AlgoMemoryPoolSize = algoPoolSize;

            var dopCor = new ProcessingUnit(GetAvailablePort(processId), options);

            if (dopCor.Start(cancellationToken))
            {
                // Hooked only after a successful start, so only units that were counted lower the
                // count when their process exits.
                dopCor.ProcessingUnitExited += (u) => Interlocked.Decrement(ref dopCorCount);

                Interlocked.Increment(ref dopCorCount);
                availableDopCors.Add(dopCor);
            }
            else
            {
                Log.Helper.Processing().Error("Unable to start new ProcessingUnit");
            }
        }
 
        [Obsolete("Use only with unit tests")]
        internal static void DeInit()
        {
            // Lets tests construct another pool after a previous one.
            isInitialized = false;
        }
 
        private void CreateNewUnit(IProcessingItem itemToProcess, CancellationToken cancellationToken = new CancellationToken())
        {
            var imageFormat = itemToProcess.ImageFormat;
            ushort numberOfThreads = (ushort)processingOptimizer.GetOptimalProcessingThreadCount(imageFormat);
            ushort buffersLimit = (ushort)processingOptimizer.GetOptimalAlgoPoolSize(imageFormat);

            CreateNewUnit(numberOfThreads, buffersLimit, cancellationToken);
        }
        #endregion

        #region Private functions
        /// <summary>
        /// Probes by opening and closing a client: a connection that opens means something is
        /// already listening, any of the three connection exceptions means the port is free, and
        /// other exceptions reach the caller.
        /// </summary>
        private static bool IsPortAvailable(ushort port)
        {
            try
            {
                new DopCorClient(port).Close();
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
        #endregion
    }
}
