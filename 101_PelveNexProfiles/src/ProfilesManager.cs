/*
 * Keeps an in-memory cache of CAF profiles keyed by id and filters it through a lazily opened
 * CafList that decides which profiles are allowed or out of date. Files are loaded one at a time
 * into the cache, with progress reported through LoadCafStateChanged; removals dispose the profile
 * and can delete its file. The allowed, unallowed and out-of-date views are computed on first read
 * and kept until ResetProfilesListsCaches clears them after additions, removals or a list update.
 * All cache and list access goes through syncLock, and the list is opened on first use from the
 * configured database path and closed by Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PostSharp.Aspects;
using PostSharp.Patterns.Contracts;


namespace PelveNex.Profiles
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfilesManager : Interfaces.IProfilesManager
    {
        #region Members/Accessors

        public event Action<Interfaces.LoadCafState, object> LoadCafStateChanged;
        public event Action<Interfaces.IProfilesManager> ProfileListUpdated;
        public event EventHandler ProfilesAdded;
        public event EventHandler ProfilesRemoved;

        /// <summary>
        /// A single Profile built with the parameterless constructor; NullProfile hands out this
        /// same instance to every caller.
        /// </summary>
        private static readonly IProfile DefaultNullProfile = new Profile();

        public static IProfile NullProfile => DefaultNullProfile;

        public IProfilesConfig ProfilesConfig
        {
            get;
            private set;
        }

        public Version ProfilesListVersion
        {
            get
            {
                lock (syncLock)
                {
                    // Reading the version opens the CAF list if it is not loaded yet, so it can
                    // throw the same directory or file errors as LoadProfilesList.
                    return this.GetProfilesList().Version;
                }
            }
        }

        public IEnumerable<IProfile> AllowedProfiles
        {
            get
            {
                lock (syncLock)
                {
                    // Computed once and then kept until the next reset. A profile counts here only
                    // if the list allows it and it is not out of date, so an allowed but
                    // out-of-date profile appears only in OutOfDateProfiles. ToArray makes the
                    // result a snapshot, not a live view of the cache.
                    return allowedProfiles ?? (allowedProfiles = profilesCache.Where(x => this.GetProfilesList().IsProfileAllowed(x.Value) && (this.GetProfilesList().IsProfileOutOfDate(x.Value) == false)).Select(x => x.Value).ToArray());
                }
            }
        }

        public IEnumerable<IProfile> UnallowedProfiles
        {
            get
            {
                lock (syncLock)
                {
                    // Holds every cached profile the list rejects, whether or not it is also out
                    // of date.
                    return unallowedProfiles ?? (unallowedProfiles = profilesCache.Where(x => this.GetProfilesList().IsProfileAllowed(x.Value) == false).Select(x => x.Value).ToArray());
                }
            }
        }

        public IEnumerable<IProfile> OutOfDateProfiles
        {
            get
            {
                lock (syncLock)
                {
                    // Out-of-date profiles are included here whether or not the list allows them.
                    return outOfDateProfiles ?? (outOfDateProfiles = profilesCache.Where(x => this.GetProfilesList().IsProfileOutOfDate(x.Value)).Select(x => x.Value).ToArray());
                }
            }
        }

        public int CountProfiles
        {
            get
            {
                lock (syncLock)
                {
                    return this.profilesCache.Count;
                }
            }
        }

        #endregion

        [ImportingConstructor]
        public ProfilesManager([NotNull] IProfilesConfig profilesConfig, [NotNull] Interfaces.ICafListHelper cafListHelper)
        {
            ProfilesConfig = profilesConfig;
            this.cafListHelper = cafListHelper;
        }

        #region Public methods

        public static bool IsProfile(string cafFilePath)
        {
            // Decides by extension alone and ignores case, without opening the file: "lens.CAF"
            // passes, while "lens.caf.bak" fails.
            return StringComparer.InvariantCultureIgnoreCase.Equals(Path.GetExtension(cafFilePath), ".caf");
        }

        public static bool TryGetCaflistVersion(string caflistFilePath, out Version version)
        {
            // The list is opened only to read its version and is disposed at once. Any exception
            // during opening or reading yields false, with version left null.
            version = null;

            try
            {
                using (var caflist = new CafList(caflistFilePath))
                {
                    version = caflist.Version;
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public bool AddCafsFromDefaultDirectory()
        {
            // Creates the configured files directory when it is absent, so a fresh setup scans an
            // empty folder and returns false instead of throwing.
            if (Directory.Exists(ProfilesConfig.CafFilesDirectory) == false)
                Directory.CreateDirectory(ProfilesConfig.CafFilesDirectory);
            return this.AddCafsFromDirectory(ProfilesConfig.CafFilesDirectory);
        }

        public bool AddCafsFromDirectory(string cafsDirectory)
        {
            // Unlike the default-directory path, a missing directory here throws instead of being
            // created.
            if (Directory.Exists(cafsDirectory) == false)
                throw new DirectoryNotFoundException(cafsDirectory);

            // Only files directly inside the folder that have a .caf extension are picked;
            // subfolders are not searched.
            var cafsFiles = Directory.GetFiles(cafsDirectory, "*.caf", SearchOption.TopDirectoryOnly);

            // The file count travels as userData. AddingCafsEnded is sent in the finally block, so
            // it still follows the start event if loading throws.
            OnLoadCafStateChanged(Interfaces.LoadCafState.AddingCafsStarted, cafsFiles.Length);
            try
            {
                return AddCafsFromFiles(cafsFiles);
            }
            finally
            {
                OnLoadCafStateChanged(Interfaces.LoadCafState.AddingCafsEnded);
            }
        }

        public bool AddCafsFromFiles(IEnumerable<string> cafsFilePath)
        {
            // Each path is loaded as a Profile outside the lock and then added under the lock
            // unless its id is already cached. The first file loaded for a given id wins, and
            // later files with that id are not cached. The method returns true only if at least
            // one new id was added.
            bool hasChanged = false;

            foreach (var cafFilePath in cafsFilePath)
            {
                IProfile newProfile;
                try
                {
                    OnLoadCafStateChanged(Interfaces.LoadCafState.CafLoading, cafFilePath);
                    newProfile = new Profile(cafFilePath);
                    OnLoadCafStateChanged(Interfaces.LoadCafState.CafLoaded, newProfile.Description);
                }
                catch (Exception ex)
                {
                    // A file that fails to load is reported with its exception and skipped, so one
                    // bad file does not stop the rest. An exception thrown by a CafLoading or
                    // CafLoaded handler also ends up here.
                    OnLoadCafStateChanged(Interfaces.LoadCafState.CafLoadError, ex);
                    continue;
                }

                lock (syncLock)
                {
                    if (!profilesCache.ContainsKey(newProfile.Id))
                    {
                        profilesCache.Add(newProfile.Id, newProfile);
                        hasChanged = true;
                    }
                }
            }

            // ProfilesAdded fires once per batch, after the derived views are reset, and only when
            // something new was cached.
            if (hasChanged)
                OnProfilesChanged(ProfilesAdded);

            return hasChanged;
        }

        /// <summary>
        /// Get all profiles whose criteria match the given exif, including matching out of date profiles.
        /// </summary>
        public IEnumerable<IProfile> GetAllMatchingProfiles([NotNull] IExif exif)
        {
            // GetProfiles returns only profiles the list allows, so out-of-date matches are
            // gathered separately below.
            var upToDateMatchingProfiles = GetProfiles(exif);
            var matchingCafIds = GetProfilesIds(exif);
            // An out-of-date profile is added when its numeric id, in invariant digits, occurs as
            // a substring of any matching list id and no up-to-date match has the same numeric id.
            // Example: with matching ids ["A1234"], an out-of-date profile with NumericId 1234 is
            // added. The profile comes from OutOfDateProfiles, so it may be one the list does not
            // allow.
            var matchingOutOfDateProfiles = OutOfDateProfiles.Where(x => matchingCafIds.Any(y => y.Contains(x.NumericId.ToString(CultureInfo.InvariantCulture))) && upToDateMatchingProfiles.Any(y => y.NumericId == x.NumericId) == false).ToArray();
            var allMatchingProfiles = upToDateMatchingProfiles.Union(matchingOutOfDateProfiles);

            return allMatchingProfiles;
        }

        public bool UpdateProfilesList(string cafListFilePath)
        {
            bool updated = false;
            // The file is checked before the lock is taken; a failed check leaves the current list
            // untouched and the method returns false.
            bool integrity = cafListHelper.CheckIntegrity(cafListFilePath);
            if (integrity)
            {
                lock (syncLock)
                {
                    // CafList.Update reports whether the list changed. Only then are the derived
                    // views reset and ProfileListUpdated raised, and that happens outside the
                    // lock.
                    updated = this.GetProfilesList().Update(cafListFilePath);
                }

                if (updated)
                    OnProfileListUpdated();
            }
            if (!updated)
            {
                // The suffix names the integrity failure only when it was the cause; otherwise the
                // list itself declined the update.
                Log.Helper.Profiles().Debug("Could not update profiles list{0}", integrity ? string.Empty : " because integrity check failed");
            }

            return updated;
        }

        public IProfile GetProfile(string id)
        {
            // A null or empty id throws NullReferenceException carrying the parameter name.
            if (string.IsNullOrEmpty(id))
                throw new NullReferenceException(nameof(id));

            IProfile profile = null;

            lock (syncLock)
            {
                // A cached profile that the list does not allow comes back as null, just like an
                // unknown id. An allowed profile is still returned when it is out of date.
                if (profilesCache.TryGetValue(id, out profile))
                {
                    if (!GetProfilesList().IsProfileAllowed(profile))
                        profile = null;
                }
            }

            return profile;
        }

        public IList<IProfile> GetProfiles(IExif exif)
        {
            var cafsFound = new List<IProfile>();

            // GetProfilesIds and GetProfile take syncLock again. C# locks are re-entrant on the
            // same thread, so the nested calls do not block. Ids with no allowed cached profile
            // are skipped.
            lock (syncLock)
            {
                foreach (var id in GetProfilesIds(exif))
                {
                    IProfile profile = GetProfile(id);
                    if (profile != null)
                        cafsFound.Add(profile);
                }
            }

            return cafsFound;
        }

        public string[] GetProfilesIds(IExif exif)
        {
            lock (syncLock)
            {
                // Asks the list which module ids match the EXIF data; the returned ids may name
                // profiles that are not in the cache.
                return this.GetProfilesList().GetMatchingModules(exif);
            }
        }

        public void RemoveProfile(IProfile profile, bool removeFromDisc = false)
        {
            RemoveProfileInternal(profile, removeFromDisc);

            // ProfilesRemoved fires even when the profile was not in the cache.
            OnProfilesChanged(ProfilesRemoved);
        }

        public void RemoveProfiles(IEnumerable<IProfile> profiles, bool removeFromDisc = false)
        {
            foreach (var profile in profiles)
                RemoveProfileInternal(profile, removeFromDisc);

            // A single ProfilesRemoved follows all the removals, even for an empty sequence.
            OnProfilesChanged(ProfilesRemoved);
        }

        /// <summary>
        /// Build the sets of all bodies and CAF ids for which matching profiles are available.
        /// </summary>
        public bool BuildProfilesList(IEnumerable<IExif> exifs, out ICollection<BodyType> bodies, out ICollection<string> cafIds)
        {
            // Both outputs stay null for a null sequence. Otherwise they are sets, which may be
            // empty.
            bodies = null;
            cafIds = null;

            if (exifs == null)
                return false;

            var bodyTypes = new HashSet<BodyType>();
            // Hash sets drop duplicates across EXIF entries, so each body and each id appears
            // once.
            var usedCafIds = new HashSet<string>();

            foreach (var exif in exifs)
            {
                uint uintBody;
                // EXIF entries without a body-type value are skipped. A body is recorded only if
                // at least one list id matches that entry.
                if (exif.TryGetValue(ExifKey.LandeZaBodyType, out uintBody))
                {
                    BodyType body = (BodyType)(int)uintBody;
                    string[] matchingCafIds = GetProfilesIds(exif);
                    if (matchingCafIds.Length > 0)
                    {
                        bodyTypes.Add(body);

                        foreach (string profileId in matchingCafIds)
                            usedCafIds.Add(profileId);
                    }
                }
            }

            bodies = bodyTypes;
            cafIds = usedCafIds;

            return true;
        }

        #endregion

        #region IProfilesLoader methods

        public void LoadProfilesList()
        {
            lock (syncLock)
            {
                // The list is opened only when it is absent, so repeated calls do nothing. Both
                // paths are checked first, so a missing root or database gives its own specific
                // exception.
                if (profilesList == null)
                {
                    if (!Directory.Exists(ProfilesConfig.CafRootDirectory))
                        throw new DirectoryNotFoundException(ProfilesConfig.CafRootDirectory);

                    if (!File.Exists(ProfilesConfig.CafDbFilePath))
                        throw new FileNotFoundException(ProfilesConfig.CafDbFilePath);

                    profilesList = new CafList(ProfilesConfig.CafDbFilePath);
                }
            }
        }

        public void UnloadProfilesList()
        {
            lock (syncLock)
            {
                if (profilesList != null)
                {
                    // Disposes and clears the list, so the next access reopens it from the
                    // configured database file.
                    profilesList.Dispose();
                    profilesList = null;
                }
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Releases only the CAF list; cached profiles are disposed only through RemoveProfile
            // or RemoveProfiles.
            UnloadProfilesList();
        }

        #endregion

        #region Private methods

        private void RemoveProfileInternal(IProfile profile, bool removeFromDisc)
        {
            lock (syncLock)
            {
                // The cache entry is removed under the lock, while disposal and file deletion
                // happen outside it.
                profilesCache.Remove(profile.Id);
            }

            profile.Dispose();
            if (removeFromDisc)
            {
                // A failed deletion is logged, not thrown; either way the profile is already
                // disposed and removed from the cache.
                if (FileHelper.Instance.TryDeleteFile(profile.FilePath))
                    Log.Helper.Profiles().Info("The profile '{0}' (ID = {1}) was removed from the disc.", profile.FilePath, profile.Id);
                else
                    Log.Helper.Profiles().Error("Could not remove the profile '{0}' (ID = {1}) from the disc.", profile.FilePath, profile.Id);
            }
        }

        private void OnLoadCafStateChanged(Interfaces.LoadCafState state, object userData = null)
        {
            // Handlers run synchronously on the calling thread, inside the loading loop.
            LoadCafStateChanged?.Invoke(state, userData);
        }

        private void OnProfileListUpdated()
        {
            // The views are cleared before the event, so handlers that read AllowedProfiles see
            // results built from the updated list.
            this.ResetProfilesListsCaches();
            this.ProfileListUpdated?.Invoke(this);
        }

        private void OnProfilesChanged(EventHandler handler)
        {
            // Same order as for list updates: the views are reset first, then the added or removed
            // event fires.
            this.ResetProfilesListsCaches();
            handler?.Invoke(this, EventArgs.Empty);
        }

        private void ResetProfilesListsCaches()
        {
            lock (syncLock)
            {
                // Nulling these fields makes the next read of each view rebuild it from
                // profilesCache and the current list.
                this.outOfDateProfiles = null;
                this.unallowedProfiles = null;
                this.allowedProfiles = null;
            }
        }

        private CafList GetProfilesList()
        {
            // Every caller in this class holds syncLock when it gets here. The lazy load can throw
            // if the configured root directory or database file is missing.
            if (profilesList == null)
                LoadProfilesList();

            return profilesList;
        }

        #endregion

        #region Members

        /// <summary>
        /// Guards profilesCache, profilesList and the three derived view fields.
        /// </summary>
        private readonly object syncLock = new object();

        /// <summary>
        /// Associates CAF ID with profile.
        /// </summary>
        private readonly Dictionary<string, IProfile> profilesCache = new Dictionary<string, IProfile>();

        private readonly Interfaces.ICafListHelper cafListHelper;
        /// <summary>
        /// Null means the list is not loaded; LoadProfilesList opens it and UnloadProfilesList
        /// disposes it.
        /// </summary>
        private CafList profilesList;

        /// <summary>
        /// Null means the view has not been computed since the last reset.
        /// </summary>
        private IEnumerable<IProfile> outOfDateProfiles;
        private IEnumerable<IProfile> allowedProfiles;
        private IEnumerable<IProfile> unallowedProfiles;

        #endregion
    }
}
