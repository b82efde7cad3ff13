/*
 * Keeps two per-user crash counters in a registry key obtained from applicationPaths, one for
 * crashes of the current process and one for crashes of any other process. Both read properties
 * and IncrementCrashCounters open that key and then read or write it under one static lock. The
 * counter for the current process is raised at most once per instance; later calls only log a
 * warning.
 */
namespace Solvanex.CrashHandler
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;

    using PelveNex.Logger.Extension;

    using LandeZa.OpticsPro.Interfaces;

    using Microsoft.Win32;

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CrashStatsCollector : IDopCrashStatsCollector
    {
        /// <summary>
        /// Static, so the lock is shared by every instance, not only by one object.
        /// </summary>
        private static readonly object Locker = new object();

        private readonly IApplicationPaths applicationPaths;

        /// <summary>
        /// Set on the first own-process increment and never reset.
        /// </summary>
        private bool hasAlreadyCrashed;

        [ImportingConstructor]
        public CrashStatsCollector(IApplicationPaths applicationPaths)
        {
            if (applicationPaths == null)
            {
                throw new ArgumentNullException("applicationPaths");
            }

            this.applicationPaths = applicationPaths;
        }

        public int OpticsProCrashCount
        {
            get
            {
                using (RegistryKey key = this.applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (Locker)
                    {
                        // Starts at 0, which is what is returned if the read leaves it unchanged.
                        int crashCounts = 0;
                        LandeZa.OpticsPro.DopCommon.Registry.TryGetValueOrDefault(key, "DOPCrashCount", ref crashCounts);
                        return crashCounts;
                    }
                }
            }
        }

        public int DopCorCrashCount
        {
            get
            {
                using (RegistryKey key = this.applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
                {
                    lock (Locker)
                    {
                        int crashCounts = 0;
                        LandeZa.OpticsPro.DopCommon.Registry.TryGetValueOrDefault(key, "DOPCorCrashCount", ref crashCounts);
                        return crashCounts;
                    }
                }
            }
        }

        public void IncrementCrashCounters(Process process)
        {
            // Matched by process Id; any process other than this one counts under the second
            // counter.
            string key = process.Id == Process.GetCurrentProcess().Id
            ? "DOPCrashCount"
            : "DOPCorCrashCount";

            using (RegistryKey registryKey = this.applicationPaths.GetRegistryUserPathDopCurrentVersionFull())
            {
                lock (Locker)
                {
                    if (key == "DOPCrashCount")
                    {
                        // The guard covers only this process's crashes; each call for another
                        // process adds one.
                        if (this.hasAlreadyCrashed)
                        {
                            Log.Helper.CrashHandler().Warn("Additional crash count incrementation");
                            return;
                        }

                        this.hasAlreadyCrashed = true;
                    }

                    int crashCounts = 0;
                    LandeZa.OpticsPro.DopCommon.Registry.TryGetValueOrDefault(registryKey, key, ref crashCounts);
                    // The read and the write share one lock, so two callers cannot both read 3 and
                    // both write 4; a stored 3 becomes 4.
                    LandeZa.OpticsPro.DopCommon.Registry.TrySetValue(registryKey, key, crashCounts + 1);
                }
            }
        }
    }
}
