/*
 * Keeps up to ten profiles from the profiles manager in a fixed ring of slots, and all access
 * locks the slot array. GetProfile returns a cached profile by id, or loads one and places it
 * either in a free slot or over a slot marked disposable, disposing the evicted profile. A caller
 * passing autoDispose false pins the entry until ReleaseProfile marks it disposable again. When
 * the manager raises ProfilesRemoved, slots whose id no longer resolves are cleared.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;

namespace LandeZa.OpticsPro.DopCommon
{
    /// <summary>
    /// Shared makes MEF hand out one instance per container, so every importer works on the same
    /// slots.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProfilesCache : IProfilesCache
    {
        private class DisposableProfile : IDisposable
        {
            public DisposableProfile(IProfile profile, bool isDisposable)
            {
                this.Profile = profile;
                this.IsDisposable = isDisposable;
            }

            public IProfile Profile { get; private set; }
            public bool IsDisposable { get; internal set; }

            public void Dispose()
            {
                this.Profile.Dispose();
            }
        }

        /// <summary>
        /// Index of the next slot to try, and it only ever advances modulo MaxElements.
        /// </summary>
        private volatile int position;
        private const ushort MaxElements = 10;
        private readonly IProfilesManager profilesManager;
        private readonly DisposableProfile[] profilesCache = new DisposableProfile[MaxElements];

        [ImportingConstructor]
        internal ProfilesCache(IProfilesManager profilesManager)
        {
            if (profilesManager == null)
                throw new ArgumentNullException("profilesManager");
            
            this.profilesManager = profilesManager;

            this.RegisterEvents();
        }

        public IProfile GetProfile(string cafId, bool autoDispose = true)
        {
            lock (this.profilesCache)
            {
                var disposableProfile = this.profilesCache.FirstOrDefault(p => p != null && p.Profile.Id == cafId);
                if (disposableProfile != null)
                {
                    // A hit overwrites the flag, so a later call with autoDispose true unpins a
                    // profile that an earlier call pinned.
                    disposableProfile.IsDisposable = autoDispose;
                    return disposableProfile.Profile;
                }
                return this.AddProfileToCache(cafId, autoDispose);
            }
        }

        public void ReleaseProfile(IProfile profile)
        {
            lock (this.profilesCache)
            {
                var index = Array.FindIndex(this.profilesCache, p => p != null && p.Profile == profile);
                if (index >= 0)
                {
                    // Only marks the slot as evictable. The profile is disposed later, when a load
                    // reuses that slot.
                    this.profilesCache[index].IsDisposable = true;
                }
            }
        }

        private IProfile AddProfileToCache(string cafId, bool autoDispose)
        {
            var profile = this.profilesManager.GetProfile(cafId);

            if (profile == null)
                return null;


            DisposableProfile disposableProfileToDispose = null;

            // get the position to add and find an element to dispose
            var pos = this.position;
            int i = 0;
            // Walks from position over up to eleven slots. Example: every slot is filled, position
            // is 3, slot 3 is pinned and slot 4 is disposable. Slot 4's profile is disposed and
            // the loop ends, then the new entry goes into slot 4 and position becomes 5.
            for (; disposableProfileToDispose == null && i <= MaxElements; i++)
            {
                var currentProfile = this.profilesCache[pos];
                if (currentProfile == null)
                {
                    // free position
                    this.position = pos;
                    break;
                }
                
                if (currentProfile.IsDisposable)
                {
                    Log.Helper.DopCommon().Trace("Remove Caf '{0}' from cache", currentProfile.Profile.Id);
                    disposableProfileToDispose = currentProfile;
                    disposableProfileToDispose.Dispose();
                    this.position = pos;
                }

                pos = (pos + 1) % MaxElements;
            }

            // Reached only when eleven steps found neither a free slot nor a disposable one, that
            // is, when every entry is pinned.
            if (i > MaxElements)
            {
                Log.Helper.DopCommon().Warn("Unable to find element to dispose in Profiles cache");
                return null;
            }

            Log.Helper.DopCommon().Trace("Add Caf '{0}' to cache", profile.Id);

            var newProfile = new DisposableProfile(profile, autoDispose);

            this.profilesCache[this.position] = newProfile;
            this.position = (this.position + 1) % MaxElements;

            return newProfile.Profile;
        }

        private void RegisterEvents()
        {
            this.profilesManager.ProfilesRemoved += this.OnProfilesRemoved;
        }

        private void OnProfilesRemoved(object sender, EventArgs eventArgs)
        {
            RefreshCachedProfiles();
        }

        private void RefreshCachedProfiles()
        {
            lock (this.profilesCache)
            {
                for (int i = 0; i < this.profilesCache.Length; i++)
                {
                    // Asks the manager again for each cached id, and a null answer frees the slot
                    // for reuse.
                    if (this.profilesCache[i] != null && this.profilesManager.GetProfile(this.profilesCache[i].Profile.Id) == null)
                    {
                        this.profilesCache[i] = null;
                    }
                }
            }
        }
    }
}
