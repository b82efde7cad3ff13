/*
 * Owns a native handle to the caf list database file and routes every query through ModulesHelper
 * under one lock. Load opens the handle only when none is held, and Unload releases it. Update
 * uses the pair to swap the file on disk: it unloads, backs the file up, moves the new file in
 * with retries, then reloads and reads Version to prove the new file works. If anything throws, it
 * restores the backup.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using PelveNex.CorrectionEngine.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Logger.Extension;

namespace PelveNex.Profiles
{
    internal class CafList : IProfileList
    {
        private readonly string cafDbFilePath;
        /// <summary>
        /// Native handle to the loaded list; IntPtr.Zero means nothing is loaded.
        /// </summary>
        private IntPtr cafList;
        /// <summary>
        /// Serializes every helper call and the file swap in Update, so no query sees the handle
        /// during a replacement.
        /// </summary>
        private readonly object syncLock = new object();

        /// <summary>
        /// Loads straight away, so an instance holds a handle from construction on.
        /// </summary>
        internal CafList(string cafDbFilePath)
        {
            this.cafDbFilePath = cafDbFilePath;
            Load();
        }

        #region IProfileList Members

        public Version Version
        {
            get
            {
                lock (syncLock)
                {
                    Version v;
                    // A failed read is reported as InvalidCastException, and Update catches
                    // exactly that type to detect a bad file.
                    if (!ModulesHelper.Instance.GetCafListVersion(cafList, out v))
                    {
                        throw new InvalidCastException("Invalid version");
                    }
                    return v;
                }
            }
        }

        public IntPtr NativeData
        {
            get { return cafList; }
        }

        public void Dispose()
        {
            Unload();
        }

        public bool IsProfileAllowed(IProfile profile)
        {
            lock (syncLock)
            {
                return ModulesHelper.Instance.IsProfileAllowed(this, profile.Id);
            }
        }

        public bool IsProfileOutOfDate(IProfile profile)
        {
            lock (syncLock)
            {
                return ModulesHelper.Instance.IsProfileOutOfDate(this, profile.Id);
            }
        }

        public string[] GetAvailableModules()
        {
            lock (syncLock)
            {
                return ModulesHelper.Instance.GetInstalledModules(this);
            }
        }

        public string[] GetMatchingModules(IExif exif)
        {
            lock (syncLock)
            {
                var modules = ModulesHelper.Instance.GetMatchingModules(this, exif);
                // A null result becomes an empty array, and Distinct drops repeated names while
                // keeping first-seen order.
                return modules == null ? new string[0] : modules.Distinct().ToArray();
            }
        }

        #endregion

        internal bool Update(string newCafListFilepath)
        {
            lock (syncLock)
            {
                // The backup sits next to the database with ".old" appended. A backup left over
                // from an earlier run is deleted first.
                var backupCafFilepath = String.Format("{0}.old", cafDbFilePath);
                try
                {
                    if (File.Exists(backupCafFilepath))
                    {
                        File.Delete(backupCafFilepath);
                    }
                    if (File.Exists(cafDbFilePath))
                    {
                        // The handle is released before the copy and replace so the native side
                        // does not hold the file open.
                        Unload();
                        File.Copy(cafDbFilePath, backupCafFilepath);
                    }
                    bool ok = false;
                    // Tries delete-then-move up to 5 times, pausing 500 ms between tries. A
                    // warning is logged after each failed try that still leaves tries.
                    var retryCount = 5;
                    while (retryCount > 0)
                    {
                        try
                        {
                            File.Delete(cafDbFilePath);
                            File.Move(newCafListFilepath, cafDbFilePath);
                            ok = true;
                            break;
                        }
                        catch
                        {
                            retryCount--;
                            if (retryCount > 0)
                            {
                                PelveNex.Logger.Extension.ProfilesLogExtension.Profiles(Log.Helper).Warn("Error while replacing CafList.db: {0} tries left", retryCount);
                                Thread.Sleep(500);
                            }
                        }
                    }
                    // A failed replace is only logged here. The method goes on to reload and check
                    // whatever file now sits at the path, and returns false through ok.
                    if (!ok)
                    {
                        PelveNex.Logger.Extension.ProfilesLogExtension.Profiles(Log.Helper).Error("Error while Updating CafList.db: could not replace file");
                    }
                    Load();
                    try
                    {
                        // Reading Version forces the database to load. An InvalidCastException is
                        // rethrown as a general exception so the outer catch restores the backup.
                        var v = Version; // Load database
                    }
                    catch (InvalidCastException)
                    {
                        throw new Exception("Invalid caflist file");
                    }
                    File.Delete(backupCafFilepath);
                    return ok;
                }
                catch(Exception ex)
                {
                    // Rollback: drop the handle, remove the new file, move the backup back and
                    // reload it, then log and return false.
                    if (File.Exists(backupCafFilepath))
                    {
                        Unload();
                        if(File.Exists(cafDbFilePath))
                            File.Delete(cafDbFilePath);
                        File.Move(backupCafFilepath, cafDbFilePath);
                        Load();
                    }
                    PelveNex.Logger.Extension.ProfilesLogExtension.Profiles(Log.Helper).Error(ex, "Error while Updating CafList.db");
                    return false;
                }
            }
        }

        private void Load()
        {
            // Does nothing when a handle is already held, so calling Load twice never opens a
            // second handle.
            if (cafList == IntPtr.Zero)
            {
                cafList = ModulesHelper.Instance.LoadCafList(cafDbFilePath);
            }
        }

        private void Unload()
        {
            if (cafList != IntPtr.Zero)
            {
                ModulesHelper.Instance.UnloadCafList(this);
                // The handle is cleared after the helper call, so a second Unload does nothing and
                // a later Load opens a fresh handle.
                cafList = IntPtr.Zero;
            }
        }
    }
}
