/*
 * Keeps each file source's metadata current by re-reading it from the image file only when a chain
 * of staleness checks finds a change, and keeps weak references to loaded sources so profiles can
 * be re-applied when the profile list changes. A load ensures an empty metadata object exists,
 * decides whether it is stale, and if so reloads it. The reload applies EXIF from the image, then
 * the matching profile, then XMP. InitService must run before Load, because Initialize resolves
 * the product description, profile manager and profile cache that the staleness checks read, and
 * subscribes to profile events that trigger RefreshLoadedSources. A customize context service,
 * when present, feeds EXIF-loaded events into the focus-ambiguity update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.DataModels.Helpers;
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;

namespace LandeZa.OpticsPro.Metadata
{
    /// <summary>
    /// Exported as a shared MEF part, so every importer of IService in the container gets this same
    /// instance and its registry of loaded sources.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IService))]
    internal class MetadataLoader : IMetadataLoader
    {
        /// <summary>
        /// Weak references let sources be collected while registered; entries whose target is gone
        /// are pruned in RefreshLoadedSources. Every access is made under loadedSourcesLock.
        /// </summary>
        private readonly Dictionary<Guid, WeakReference> loadedSources = new Dictionary<Guid, WeakReference>();
        private readonly object loadedSourcesLock = new object();
        private readonly IOpticsProFeature opticsProFeature;
        private readonly IXmpHelper xmpHelper;

        /// <summary>
        /// Null until InitService runs, and it stays null when no customize context service is
        /// available.
        /// </summary>
        private ICustomizeContextService customizeContextService;
        private IProfilesManager profileManager;
        private IProfilesCache profilesCache;
        private IDopProductDescription productDescription;
        /// <summary>
        /// Profile list version held as text, compared with each source's MatchedDBVersion;
        /// refreshed by ReadCafListVersion.
        /// </summary>
        private string cafListVersion;

        [ImportingConstructor]
        public MetadataLoader(IOpticsProFeature opticsProFeature,
                              IXmpHelper xmpHelper)
        {
            if (opticsProFeature == null)
            {
                throw new ArgumentNullException("opticsProFeature");
            }

            if (xmpHelper == null)
            {
                throw new ArgumentNullException("xmpHelper");
            }

            this.opticsProFeature = opticsProFeature;
            this.xmpHelper = xmpHelper;
        }

        /// <summary>
        /// The order matters: the staleness checks read fields of fileSource.Metadata, so it must
        /// exist before LoadMetadataIfNeeded. The source is registered even when no reload happened
        /// or the reload failed.
        /// </summary>
        public void Load(IDopFileSource fileSource)
        {
            CheckFileSourceValidity(fileSource);
            CreateMetadataIfNeeded(fileSource);
            LoadMetadataIfNeeded(fileSource);
            AddLoadedSource(fileSource);
        }

        /// <summary>
        /// A profile is looked up only when the source has an installed CAF; otherwise null is
        /// passed and the metadata setter decides the ambiguity from the EXIF alone.
        /// </summary>
        public void UpdateFocusAmbiguity(IDopSingleSource singleSource, IExif exif)
        {
            if (singleSource == null)
            {
                throw new ArgumentNullException("singleSource");
            }

            IProfile profile = null;
            if (singleSource.HasInstalledCaf)
            {
                profile = profilesCache.GetProfile(singleSource.CafId, true);
            }

            ((IDOPMetadataSetter)singleSource.Metadata).UpdateFocusAmbiguity(profile, exif);
        }

        /// <summary>
        /// BuildExifFromMetadata returns null when key fields are missing. A using block on null is
        /// legal and disposes nothing, so the setter then receives a null EXIF.
        /// </summary>
        public void UpdateFocalAmbiguity(IDopSingleSource singleSource)
        {
            if (singleSource == null)
            {
                throw new ArgumentNullException("singleSource");
            }

            using (IExif exif = BuildExifFromMetadata(singleSource.Metadata))
            {
                IProfile profile = null;
                if (singleSource.HasInstalledCaf)
                {
                    profile = profilesCache.GetProfile(singleSource.CafId, true);
                }
                (singleSource.Metadata as IDOPMetadataSetter).UpdateFocalAmbiguity(profile, exif);
            }
        }

        /// <summary>
        /// Returns null unless aperture, focal length and body id are all present. Otherwise
        /// returns a new EXIF object that the caller must dispose, holding only the fields that
        /// have values.
        /// </summary>
        public IExif BuildExifFromMetadata(IDOPMetadata metadata)
        {
            if (!(metadata.Aperture != null && metadata.FocalLength != null &&
                  metadata.BodyId != null)) return null;

            // Absent optional values and an empty lens name are mapped to null here, so the filter
            // below leaves those keys unset instead of storing null.
            var exifFields = new List<Tuple<ExifKey, object>>
                                  {
                                      new Tuple<ExifKey, object>(ExifKey.LandeZaBodyType, (int) metadata.BodyId.Value),
                                      new Tuple<ExifKey, object>(ExifKey.FocalLength, metadata.FocalLength.Value),
                                      new Tuple<ExifKey, object>(ExifKey.LandeZaSubjectDistance,
                                                                 metadata.FocusingDistance == null ? null : (double?)metadata.FocusingDistance),
                                      new Tuple<ExifKey, object>(ExifKey.Aperture, metadata.Aperture.Value),
                                      new Tuple<ExifKey, object>(ExifKey.MaxAperture,
                                                                 metadata.MaxAperture == null ? null : (double?)metadata.MaxAperture),
                                      new Tuple<ExifKey, object>(ExifKey.MaxApertureAlternate,
                                                                 metadata.MaxApertureAlternate == null ? null : (double?)metadata.MaxApertureAlternate),
                                      new Tuple<ExifKey, object>(ExifKey.LensID, metadata.LensId),
                                      new Tuple<ExifKey, object>(ExifKey.LensName, metadata.LensName == string.Empty ? null : (object)metadata.LensName),
                                      new Tuple<ExifKey, object>(ExifKey.LandeZaIsRaw, metadata.IsRaw)
                                  };

            var lensInfoArray = new double[metadata.LensInfo == null ? 0 : metadata.LensInfo.Length];
            if (metadata.LensInfo != null)
            {
                for (int i = 0; i < metadata.LensInfo.Length; i++)
                {
                    lensInfoArray[i] = metadata.LensInfo[i].ToDouble();
                }
                exifFields.Add(new Tuple<ExifKey, object>(ExifKey.LandeZaLensInfo, lensInfoArray));
            }

            var exifTemp = Exif.CreateEmpty();

            // Skips every pair whose value is null.
            foreach (Tuple<ExifKey, object> tuple in exifFields.Where(e => e.Item2 != null))
            {
                exifTemp[tuple.Item1] = tuple.Item2;
            }

            return exifTemp;
        }

        /// <summary>
        /// Initialize runs first and resolves the required modules. The customize context service
        /// is optional (TryGetModule), so the handler is attached only when it exists.
        /// </summary>
        public void InitService()
        {
            Initialize();

            customizeContextService =
                Services.Helper.ServiceLocator().TryGetModule<ICustomizeContextService>();

            if (customizeContextService != null)
            {
                customizeContextService.CustomizeContextChanged += CustomizeContextChanged;
            }
        }

        public bool CanCloseService()
        {
            return true;
        }

        /// <summary>
        /// Detaches the customize context handler attached in InitService.
        /// </summary>
        public void CloseService()
        {

            if (customizeContextService != null)
            {
                customizeContextService.CustomizeContextChanged -= CustomizeContextChanged;
            }
        }

        /// <summary>
        /// The first registration for a Guid is kept. A later Load with the same Guid leaves the
        /// existing weak reference in place.
        /// </summary>
        private void AddLoadedSource(IDopFileSource fileSource)
        {
            lock (loadedSourcesLock)
            {
                if (!loadedSources.ContainsKey(fileSource.Guid))
                {
                    loadedSources.Add(fileSource.Guid, new WeakReference(fileSource));
                }
            }
        }

        /// <summary>
        /// Rejects a null source before any database lock or metadata access is taken.
        /// </summary>
        private void CheckFileSourceValidity(IDopFileSource fileSource)
        {
            if (fileSource == null)
            {
                throw new NullReferenceException("metadataHolder");
            }
        }

        /// <summary>
        /// Any single true check triggers a reload. The OR short-circuits, so the file system, XMP
        /// and profile lookups later in the chain run only when every earlier check returned false.
        /// </summary>
        private bool HasMetadataChanged(IDopFileSource fileSource)
        {

            return IsMetadataEmpty(fileSource.Metadata) ||
                   HasMetadataChanged(fileSource.Metadata) ||
                   HasFileChanged(fileSource) ||
                   HasXmpFileChanged(fileSource) ||
                   HasProfileListChanged(fileSource) ||
                   HasProfileChanged(fileSource) ||
                   HasBodySupportChanged(fileSource) ||
                   HasBodyAllowedChanged(fileSource);
        }

        /// <summary>
        /// The null test and SetEmptyMetadata run together under the database write lock, so two
        /// loaders holding that lock cannot both create metadata for the same source.
        /// </summary>
        private void CreateMetadataIfNeeded(IDopFileSource fileSource)
        {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
                if (fileSource.Metadata == null)
                {
                    fileSource.SetEmptyMetadata();
                }
            }
        }

        /// <summary>
        /// Reports a change when the file's last write time is later than the stored
        /// ModificationDate. For example, 2 seconds later gives TotalSeconds 2 &gt; 0, which is
        /// true; equal times give false. Any exception, such as a missing file or a null stored
        /// date, counts as changed.
        /// </summary>
        private bool HasFileChanged(IDopFileSource fileSource)
        {
            try
            {
                var difference = File.GetLastWriteTimeUtc(fileSource.FullPath) - fileSource.Metadata.ModificationDate.Value;
                return difference.TotalSeconds > 0;
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// There are five outcomes. No stored date and no current XMP date gives false. No stored
        /// date but an XMP date now present gives true. With a stored date, a newer XMP date gives
        /// true, an equal or older one gives false, and no XMP date at all gives true.
        /// </summary>
        private bool HasXmpFileChanged(IDopFileSource fileSource)
        {
            if (fileSource.Metadata.XmpModificationDate == null)
            {

                var xmpDate = xmpHelper.GetXmpModificationDate(fileSource);

                if (xmpDate != null)
                {
                    return true;
                }
            }
            else
            {

                DateTime? xmpFileModificationDate = xmpHelper.GetXmpModificationDate(fileSource);

                if (xmpFileModificationDate != null)
                {
                    var difference = xmpFileModificationDate.Value - fileSource.Metadata.XmpModificationDate.Value;
                    return difference.TotalSeconds > 0;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the source is not fully supported (no body id or no matching CAFs) and
        /// was last stamped by a different product version. LoadMetadataIfNeeded stamps the current
        /// version, so after one reload under this version the check turns false.
        /// </summary>
        private bool HasBodySupportChanged(IDopFileSource fileSource)
        {
            return (((fileSource.Metadata.BodyId != null) && fileSource.HasMatchingCafs) == false) &&
                   fileSource.Metadata.CameraBodySoftwareVersion != productDescription.ProductFullVersion;
        }

        /// <summary>
        /// An edition of -1 means none was recorded and never triggers. The XOR is non-zero exactly
        /// when the editions differ: stored 2 with current 2 gives 0, which is false; stored 1 with
        /// current 2 gives 3, which is true.
        /// </summary>
        private bool HasBodyAllowedChanged(IDopFileSource fileSource)
        {
            int cameraBodySoftwareEdition = fileSource.Metadata.CameraBodySoftwareEdition;
            return cameraBodySoftwareEdition != -1 &&
                   ((cameraBodySoftwareEdition ^ (int)opticsProFeature.Edition) != 0);
        }

        /// <summary>
        /// With an installed CAF, the source is stale if the cache lacks its profile or several CAF
        /// ids match. Without one, it is stale when any profile now matches the metadata's EXIF or
        /// the source has CAF ambiguity. It is not stale when the EXIF cannot be built.
        /// </summary>
        private bool HasProfileChanged(IDopFileSource source)
        {
            if (source.HasInstalledCaf)
            {
                var profile = profilesCache.GetProfile(source.CafId, true);
                if (profile == null)
                {
                    return true;
                }
                return source.MatchingCafIds.Length > 1;
            }
            using (IExif exifFromMetadata = BuildExifFromMetadata(source.Metadata))
            {
                if (exifFromMetadata != null)
                {
                    var matchingProfiles = profileManager.GetProfiles(exifFromMetadata);
                    return matchingProfiles.Count > 0 || source.HasCafAmbiguity;
                }
                else
                {
                    return false;
                }
            }
        }

        private bool HasProfileListChanged(IDopFileSource fileSource)
        {
            return cafListVersion != fileSource.MatchedDBVersion;
        }

        /// <summary>
        /// A null ModificationDate marks metadata that has never been loaded.
        /// </summary>
        private bool IsMetadataEmpty(IDOPMetadata metadata)
        {
            return metadata.ModificationDate == null;
        }

        private bool HasMetadataChanged(IDOPMetadata metadata)
        {
            return !metadata.IsUpToDate;
        }

        private void ResetCannotProcess(IDopFileSource fileSource)
        {
            if (fileSource != null && fileSource.Metadata != null)
            {
                (fileSource.Metadata as IDOPMetadataSetter).ResetCannotProcess();
            }
        }

        /// <summary>
        /// Lets the metadata setter judge the file at FullPath. FindCannotProcessReason reads
        /// CannotProcessReason afterwards to see whether a reason was recorded.
        /// </summary>
        private void IsImageSupported(IDopFileSource fileSource)
        {
            if (fileSource == null)
                throw new ArgumentNullException("fileSource");

            (fileSource.Metadata as IDOPMetadataSetter).IsImageSupported(fileSource.FullPath);
        }

        /// <summary>
        /// Returns false for a null EXIF without calling the helper. The reload ignores this
        /// result.
        /// </summary>
        private bool LoadMetadataFromExif(IDopFileSource fileSource, IExif exif)
        {
            bool result = false;
            if (exif != null)
            {
                result = MetadataHelper.LoadFromExif(fileSource.Metadata as IDOPMetadataSetter, exif);
            }
            return result;
        }

        /// <summary>
        /// On success the caller owns imageInfo and must dispose it. On failure imageInfo may be
        /// null, which FindCannotProcessReason allows for.
        /// </summary>
        private bool LoadMetadataFromFile(IDopFileSource fileSource, out IImage imageInfo)
        {
            return (fileSource.Metadata as IDOPMetadataSetter).LoadFromFilePath(fileSource.FullPath, out imageInfo);
        }

        /// <summary>
        /// The short-circuit keeps a null EXIF away from LoadFromProfile. The true/false result is
        /// what RefreshLoadedSources uses to decide whether to keep a source.
        /// </summary>
        private bool LoadMetadataFromProfile(IDopSource fileSource, IExif exif)
        {
            return exif != null && fileSource.LoadFromProfile(exif);
        }

        private void LoadMetadataIfNeeded(IDopFileSource fileSource)
        {
            // Locking the source object serializes concurrent loads of the same source.
            lock (fileSource)
            {
                if (!HasMetadataChanged(fileSource))
                {
                    // Even when nothing is stale, the allowed flag is recomputed against the
                    // current edition.
                    UpdateCameraBodyAllowed(fileSource);
                    return;
                }

                MetadataLoggerExtension.Metadata(Log.Helper).Trace("Loading metadata for {0}", fileSource.FullPath);

                IDOPMetadataSetter metadata = (IDOPMetadataSetter)fileSource.Metadata;

                IImage imageInfo;
                // Reading from the file also yields the image whose EXIF feeds every later step.
                if (LoadMetadataFromFile(fileSource, out imageInfo))
                {
                    try
                    {
                        try
                        {
                            // The steps run in order: clear old reasons, check support, stamp the
                            // version, update allowed, apply EXIF, then profile, then XMP last.
                            ResetCannotProcess(fileSource);
                            IsImageSupported(fileSource);

                            using (IExif exif = imageInfo.Exif)
                            {
                                UpdateCameraBodySoftwareVersion(fileSource);
                                UpdateCameraBodyAllowed(fileSource);
                                LoadMetadataFromExif(fileSource, exif);
                                LoadMetadataFromProfile(fileSource, exif);
                                xmpHelper.LoadFromXmp(fileSource, metadata, exif);
                            }
                            // Reached only when every step succeeded. On any exception the flag is
                            // not set and no change event is raised.
                            metadata.IsUpToDate = true;
                            metadata.RaiseMetadataChanged();
                        }
                        catch (ExifException e)
                        {
                            // Adds the InvalidExif bit to whatever reason was already recorded. A
                            // null reason becomes 0 through GetValueOrDefault, leaving just
                            // InvalidExif.
                            metadata.CannotProcessReason = fileSource.Metadata.CannotProcessReason.GetValueOrDefault() |
                                                           CannotProcessReason.InvalidExif;
                            MetadataLoggerExtension.Metadata(Log.Helper)
                                 .Warn(e, "Unable to load exif data for file: '{0}'", fileSource.FullPath);
                        }
                        catch (Exception e)
                        {
                            MetadataLoggerExtension.Metadata(Log.Helper)
                                 .Warn(e, "Unable to load exif data for file: '{0}'", fileSource.FullPath);
                        }
                    }
                    finally
                    {
                        // Disposes the image on both the success and exception paths.
                        imageInfo.Dispose();
                    }
                }
                else
                {
                    ResetCannotProcess(fileSource);
                    FindCannotProcessReason(fileSource, metadata, imageInfo);
                }
            }
        }

        /// <summary>
        /// Whenever this method returns, CannotProcessReason is set: basic EXIF fields are loaded
        /// first when an image exists, then the support check, then FileNotFound as the fallback.
        /// </summary>
        private void FindCannotProcessReason(IDopFileSource fileSource, IDOPMetadataSetter metadata, IImage imageInfo)
        {
            //First use exif from image to load basic properties
            if (imageInfo != null)
            {
                using (IExif exif = imageInfo.Exif)
                {
                    MetadataHelper.LoadFromExif(metadata, exif);
                }
            }

            //Then find a reason to reject this file
            if (metadata.CannotProcessReason == null)
            {
                IsImageSupported(fileSource);
                if (!metadata.CannotProcessReason.HasValue)
                {
                    metadata.CannotProcessReason = CannotProcessReason.FileNotFound;
                }
            }
        }

        /// <summary>
        /// HasBodySupportChanged compares the stored value with this version.
        /// </summary>
        private void UpdateCameraBodySoftwareVersion(IDopFileSource fileSource)
        {
            var metadata = (IDOPMetadataSetter) fileSource.Metadata;
            metadata.CameraBodySoftwareVersion = productDescription.ProductFullVersion;
        }

        private void UpdateCameraBodyAllowed(IDopFileSource fileSource)
        {
            var metadata = (IDOPMetadataSetter)fileSource.Metadata;
            metadata.UpdateBodyAllowed((int) opticsProFeature.Edition);
        }

        /// <summary>
        /// The version is read before refreshing, so later Load calls compare against the new list
        /// version.
        /// </summary>
        private void ProfileListUpdated(IProfilesManager obj)
        {
            ReadCafListVersion();
            RefreshLoadedSources();
        }

        /// <summary>
        /// Adding or removing profiles does not change the list version, so only the registered
        /// sources are refreshed.
        /// </summary>
        private void ProfilesChangedHandler(object sender, EventArgs e)
        {
            RefreshLoadedSources();
        }

        private void ReadCafListVersion()
        {
            cafListVersion = profileManager.ProfilesListVersion.ToString();
        }

        /// <summary>
        /// Takes DOPDB.Locker before loadedSourcesLock. For each live source with enough metadata
        /// to build EXIF, it re-applies the profile. Entries that are dead, lack metadata or EXIF,
        /// or whose profile load returns false are removed from the registry.
        /// </summary>
        private void RefreshLoadedSources()
        {
            IList<IDOPMetadataSetter> metadataToRaiseChange = new List<IDOPMetadataSetter>();
            DOPDB.Locker.EnterUpgradeableReadLock();
            try
            {
                lock (loadedSourcesLock)
                {
                    var leaveList = new List<Guid>();
                    // Sorting by lens id groups sources that share a lens; dead entries have a
                    // null key, which the default string ordering places first.
                    var orderedSources = loadedSources.OrderBy(OrderSources);
                    foreach (var source in orderedSources)
                    {
                        if (source.Value.IsAlive)
                        {
                            IDopFileSource fileSource = source.Value.Target as IDopFileSource;
                            if (fileSource != null && fileSource.Metadata != null)
                            {
                                using (var exif = BuildExifFromMetadata(fileSource.Metadata))
                                {
                                    if (exif != null && LoadMetadataFromProfile(fileSource, exif))
                                    {
                                        metadataToRaiseChange.Add((IDOPMetadataSetter)fileSource.Metadata);
                                        continue;
                                    }
                                }
                            }
                        }

                        // Reached by every entry that was not successfully refreshed.
                        leaveList.Add(source.Key);
                    }

                    // Keys are collected during the loop and removed only after it finishes.
                    foreach (Guid guid in leaveList)
                    {
                        loadedSources.Remove(guid);
                    }
                }
            }
            finally
            {
                DOPDB.Locker.ExitUpgradeableReadLock();
            }

            // Change events are raised after both locks are released, so handlers run without
            // holding them.
            foreach (IDOPMetadataSetter setter in metadataToRaiseChange)
            {
                setter.RaiseMetadataChanged();
            }
        }

        private string OrderSources(KeyValuePair<Guid, WeakReference> source)
        {
            if (source.Value.IsAlive)
            {
                IDopFileSource fileSource = source.Value.Target as IDopFileSource;
                if (fileSource != null && fileSource.Metadata != null)
                {
                    return fileSource.Metadata.LensId;
                }
            }

            return null;
        }

        /// <summary>
        /// GetModule is used here because these modules are required, unlike the optional customize
        /// context service. The version is read before the profile events are subscribed.
        /// </summary>
        private void Initialize()
        {
            productDescription = Services.Helper.ServiceLocator().GetModule<IDopProductDescription>();
            profileManager = Services.Helper.ServiceLocator().GetModule<IProfilesManager>();
            profilesCache = Services.Helper.ServiceLocator().GetModule<IProfilesCache>();
            ReadCafListVersion();
            profileManager.ProfileListUpdated += ProfileListUpdated;
            profileManager.ProfilesAdded += ProfilesChangedHandler;
            profileManager.ProfilesRemoved += ProfilesChangedHandler;
        }

        /// <summary>
        /// Moves the ExifLoaded handler from the old context to the new one, so only the current
        /// context is observed.
        /// </summary>
        private void CustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            if (oldContext != null)
            {
                oldContext.ExifLoaded -= ExifLoaded;
            }
            if (newContext != null)
            {
                newContext.ExifLoaded += ExifLoaded;
            }
        }

        /// <summary>
        /// Acts only for single sources with an associated item, passing the context's freshly
        /// loaded EXIF instead of rebuilding it from metadata.
        /// </summary>
        private void ExifLoaded(ICustomizeContext context)
        {
            if (context.Source.AssociatedItem != null && context.Source.AssociatedItem.Source is IDopSingleSource)
            {
                UpdateFocusAmbiguity(context.Source.AssociatedItem.Source as IDopSingleSource, context.Exif);
            }
        }
    }
}
