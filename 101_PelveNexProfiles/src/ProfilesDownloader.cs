/*
 * Builds the catalogue of downloadable cafs from the caf list database and hands their files to an
 * asynchronous downloader. UpdateAllModules reads every module record, groups the records by body
 * and keys the CafInfos by module id. It then disposes the previous set and swaps in the new one
 * under a lock. InitService runs it at service start, and CloseService disposes the current set.
 * OutOfDateCafs matches this catalogue against the profile manager's out-of-date profiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using PelveNex.CorrectionEngine.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.Downloader;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Interfaces;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;
using Wintellect.PowerCollections;

namespace PelveNex.Profiles
{
    using Uri = System.Uri;

    [ServiceInitOrderAttribute(100u)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfilesDownloader : IProfilesDownloader, IService
    {
        private readonly IProfilesManager profilesManager;
        private readonly object syncLock;
        private Dictionary<string, BodyInfos> availableBodies;
        private MultiDictionary<string, ICafInfos> availableCafs;

        [ImportingConstructor]
        internal ProfilesDownloader([NotNull] IProfilesConfig profilesConfig, [NotNull] IProfilesManager profilesManager)
        {
            syncLock = new object();
            if (!File.Exists(profilesConfig.CafDbFilePath))
            {
                throw new FileNotFoundException(profilesConfig.CafDbFilePath);
            }
            ProfilesConfig = profilesConfig;
            this.profilesManager = profilesManager;
        }

        #region IProfilesDownloader Members

        public IProfilesConfig ProfilesConfig { get; private set; }

        public IEnumerable<BodyInfos> AvailableBodies
        {
            get
            {
                lock (syncLock)
                {
                    // Null until UpdateAllModules has run. Otherwise it returns the values view of
                    // the dictionary current at call time; later updates replace that dictionary
                    // rather than change it.
                    return availableBodies == null ? null : availableBodies.Values;
                }
            }
        }

        public IEnumerable<ICafInfos> OutOfDateCafs
        {
            get
            {
                lock (syncLock)
                {
                    var outOfDateProfiles = profilesManager.OutOfDateProfiles.ToArray();
                    // Both sides are copied to arrays inside the lock. A caf is kept when IsSame
                    // matches it to the id of any out-of-date profile.
                    return availableCafs.Values.ToArray().Where(x => outOfDateProfiles.Any(y => x.IsSame(y.Id))).ToArray();
                }
            }
        }

        public IEnumerable<ICafInfos> AvailableCafs
        {
            get
            {
                lock (syncLock)
                {
                    return availableCafs == null ? null : availableCafs.Values;
                }
            }
        }

        public void InitService()
        {
            UpdateAllModules();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
            DisposeCafs();
        }

        public void UpdateAllModules()
        {
            lock (syncLock)
            {
                // In PowerCollections, passing false disallows duplicate values under one key,
                // though several cafs may still share a key.
                var cafsInfo = new MultiDictionary<string, ICafInfos>(false);
                var bodies = new Dictionary<string, BodyInfos>();
                var cafList = ModulesHelper.Instance.GetAllModules(ProfilesConfig.CafDbFilePath);

                foreach (var moduleInfos in cafList)
                {
                    // Body Infos
                    BodyInfos bodyInfos;
                    // A body is created from the first module with that identifier, so its brand,
                    // name and type come from that module.
                    if (!bodies.TryGetValue(moduleInfos.BodyIdentifier, out bodyInfos))
                    {
                        bodyInfos = new BodyInfos(moduleInfos);
                        bodies.Add(bodyInfos.Identifier, bodyInfos);
                    }
                    // Caf Infos
                    var cafInfos = new CafInfos(moduleInfos, bodyInfos);
                    cafsInfo.Add(cafInfos.Id, cafInfos);
                    bodyInfos.Add(cafInfos);
                }
                // The old entries are disposed only after the new set is fully built. DisposeCafs
                // takes the same lock again, which Monitor allows for the thread already holding
                // it.
                DisposeCafs();
                availableBodies = bodies;
                availableCafs = cafsInfo;
            }
        }

        public IFileDownloaderAsync DownloadAsync(Uri baseUri, IEnumerable<ICafInfos> cafInfos)
        {
            // Select is lazy, so each URI is built only when the downloader enumerates the
            // sequence.
            return new FileDownloaderAsync(cafInfos.Select(x => BuildCafUri(baseUri, x)));
        }

        #endregion

        private Uri BuildCafUri(Uri baseUri, ICafInfos cafInfo)
        {
            // The caf's Url is resolved relative to baseUri by System.Uri rules, so a base without
            // a trailing slash loses its last segment.
            return new Uri(baseUri, cafInfo.Url);
        }

        private void DisposeCafs()
        {
            lock (syncLock)
            {
                if (availableCafs != null)
                {
                    foreach (ICafInfos cafInfos in availableCafs.Values)
                    {
                        // Only entries that implement IDisposable are disposed, and the set itself
                        // stays assigned.
                        var disposableInfo = cafInfos as IDisposable;
                        if (disposableInfo != null)
                        {
                            disposableInfo.Dispose();
                        }
                    }
                }
            }
        }
    }
}
