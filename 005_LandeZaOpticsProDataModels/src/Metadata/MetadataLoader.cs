/*
 * Keeps each file source's stored image metadata current. Load makes sure a metadata record
 * exists, runs a chain of staleness checks, and reloads from the image file, its EXIF, matching
 * profiles and XMP only when a check fires; it then remembers the source through a weak reference.
 * Profile list updates and profile additions or removals re-apply profile data to the remembered
 * sources that are still alive, and EXIF loads from the current customize context feed focus
 * ambiguity updates. InitService must run before Load or the ambiguity methods, because the
 * product description, profile manager and profiles cache they read stay null until then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.DataModels.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Metadata;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Metadata
{
	/// <summary>
	/// Exported as one shared IService instance, so a single loadedSources map serves every caller.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	[Export(typeof(IService))]
	internal class MetadataLoader : IMetadataLoader, IService
	{
		private readonly IOpticsProFeature opticsProFeature;

		private readonly IXmpHelper xmpHelper;

		private readonly ICorrectionEngineConfiguration correctionEngineConfiguration;

		private readonly IMetadataHelper metadataHelper;

		private readonly IProfilesManager profilesManager;

		/// <summary>
		/// Sources passed to Load, keyed by Guid. Weak references let a source be collected while
		/// still listed; RefreshLoadedSources drops dead or unusable entries.
		/// </summary>
		private readonly Dictionary<Guid, WeakReference> loadedSources;

		private readonly object loadedSourcesLock;

		private IDopProductDescription productDescription;

		private ICustomizeContextService customizeContextService;

		/// <summary>
		/// Filled from the service locator in Initialize and distinct from the injected
		/// profilesManager field; the staleness checks, version reads and event subscriptions use
		/// this one.
		/// </summary>
		private IProfilesManager profileManager;

		private IProfilesCache profilesCache;

		/// <summary>
		/// Profile list version as text, compared with each source's MatchedDBVersion to detect
		/// that the profile list has changed.
		/// </summary>
		private string cafListVersion;

		[ImportingConstructor]
		public MetadataLoader([NotNull] IOpticsProFeature opticsProFeature, [NotNull] IProfilesManager profilesManager, [NotNull] IXmpHelper xmpHelper, [NotNull] ICorrectionEngineConfiguration correctionEngineConfiguration, [NotNull] IMetadataHelper metadataHelper)
		{
			this.opticsProFeature = opticsProFeature;
			this.xmpHelper = xmpHelper;
			this.correctionEngineConfiguration = correctionEngineConfiguration;
			this.metadataHelper = metadataHelper;
			this.profilesManager = profilesManager;
			this.loadedSources = new Dictionary<Guid, WeakReference>();
			this.loadedSourcesLock = new object();
		}

		/// <summary>
		/// Metadata must exist before the staleness checks read it. If loading throws, the source
		/// is not registered.
		/// </summary>
		public void Load([NotNull] IDopFileSource fileSource)
		{
			this.CreateMetadataIfNeeded(fileSource);
			this.LoadMetadataIfNeeded(fileSource);
			this.AddLoadedSource(fileSource);
		}

		/// <summary>
		/// Passes a null profile when the source has no installed profile.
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
				profile = this.profilesCache.GetProfile(singleSource.CafId, true);
			}
			((IDOPMetadataSetter)singleSource.Metadata).UpdateFocusAmbiguity(profile, exif);
		}

		public void UpdateFocalAmbiguity(IDopSingleSource singleSource)
		{
			if (singleSource == null)
			{
				throw new ArgumentNullException("singleSource");
			}
			// BuildExifFromMetadata can return null; using accepts null, and UpdateFocalAmbiguity
			// then receives a null exif.
			using (IExif exif = this.BuildExifFromMetadata(singleSource.Metadata))
			{
				IProfile profile = null;
				if (singleSource.HasInstalledCaf)
				{
					profile = this.profilesCache.GetProfile(singleSource.CafId, true);
				}
				((IDOPMetadataSetter)singleSource.Metadata).UpdateFocalAmbiguity(profile, exif);
			}
		}

		/// <summary>
		/// Rebuilds EXIF from stored metadata so profile matching can run without reopening the
		/// image; the caller disposes it. Returns null unless aperture, focal length and body id
		/// are all present. Optional values that are null are skipped, and an empty lens name
		/// counts as missing. Example: with no focusing distance and an empty LensName, neither key
		/// is set.
		/// </summary>
		public IExif BuildExifFromMetadata(IDOPMetadata metadata)
		{
			if (!metadata.Aperture.HasValue || !metadata.FocalLength.HasValue || !metadata.BodyId.HasValue)
			{
				return null;
			}
			List<Tuple<ExifKey, object>> exifValues = new List<Tuple<ExifKey, object>>
			{
				new Tuple<ExifKey, object>(ExifKey.LandeZaBodyType, (int)metadata.BodyId.Value),
				new Tuple<ExifKey, object>(ExifKey.FocalLength, metadata.FocalLength.Value),
				new Tuple<ExifKey, object>(ExifKey.LandeZaSubjectDistance, (!metadata.FocusingDistance.HasValue) ? null : new double?(metadata.FocusingDistance.Value)),
				new Tuple<ExifKey, object>(ExifKey.Aperture, metadata.Aperture.Value),
				new Tuple<ExifKey, object>(ExifKey.MaxAperture, (!metadata.MaxAperture.HasValue) ? null : new double?(metadata.MaxAperture.Value)),
				new Tuple<ExifKey, object>(ExifKey.MaxApertureAlternate, (!metadata.MaxApertureAlternate.HasValue) ? null : new double?(metadata.MaxApertureAlternate.Value)),
				new Tuple<ExifKey, object>(ExifKey.LensID, metadata.LensId),
				new Tuple<ExifKey, object>(ExifKey.LensName, (metadata.LensName == string.Empty) ? null : metadata.LensName),
				new Tuple<ExifKey, object>(ExifKey.LandeZaIsRaw, metadata.IsRaw)
			};
			// The key is added whenever LensInfo is non-null, so an empty LensInfo still yields an
			// empty array value.
			double[] lensInfoValues = new double[(metadata.LensInfo != null) ? metadata.LensInfo.Length : 0];
			if (metadata.LensInfo != null)
			{
				for (int i = 0; i < metadata.LensInfo.Length; i++)
				{
					lensInfoValues[i] = metadata.LensInfo[i].ToDouble();
				}
				exifValues.Add(new Tuple<ExifKey, object>(ExifKey.LandeZaLensInfo, lensInfoValues));
			}
			IExif exif = Exif.CreateEmpty();
			// Null values are filtered out, so a missing field leaves its key unset rather than
			// set to null.
			foreach (Tuple<ExifKey, object> tuple in from e in exifValues
			where e.Item2 != null
			select e)
			{
				exif[tuple.Item1] = tuple.Item2;
			}
			return exif;
		}

		public void InitService()
		{
			this.Initialize();
			// The customize service is optional; TryGetModule may return null, and then no context
			// handler is attached.
			this.customizeContextService = Services.Helper.ServiceLocator().TryGetModule<ICustomizeContextService>(null);
			if (this.customizeContextService != null)
			{
				this.customizeContextService.CustomizeContextChanged += this.CustomizeContextChanged;
			}
		}

		public bool CanCloseService()
		{
			return true;
		}

		public void CloseService()
		{
			if (this.customizeContextService != null)
			{
				this.customizeContextService.CustomizeContextChanged -= this.CustomizeContextChanged;
			}
		}

		/// <summary>
		/// The first registration wins: a later Load with the same Guid keeps the existing weak
		/// reference, even one that has died.
		/// </summary>
		private void AddLoadedSource(IDopFileSource fileSource)
		{
			lock (this.loadedSourcesLock)
			{
				if (!this.loadedSources.ContainsKey(fileSource.Guid))
				{
					this.loadedSources.Add(fileSource.Guid, new WeakReference(fileSource));
				}
			}
		}

		/// <summary>
		/// The checks short-circuit in order, and any true result forces a full reload.
		/// IsMetadataEmpty comes first, so HasFileChanged only reads ModificationDate.Value once it
		/// has a value. A changed profile list alone does not count while the installed profile is
		/// still available.
		/// </summary>
		private bool HasMetadataChanged(IDopFileSource fileSource)
		{
			return this.IsMetadataEmpty(fileSource.Metadata) || this.HasMetadataChanged(fileSource.Metadata) || this.HasFileChanged(fileSource) || this.HasXmpFileChanged(fileSource) || (this.HasProfileListChanged(fileSource) && !this.HasInstalledAndAvailableCaf(fileSource)) || this.HasProfileChanged(fileSource) || this.HasBodySupportChanged(fileSource) || this.HasBodyAllowedChanged(fileSource) || this.HasAmbiguityChanged(fileSource);
		}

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
		/// Any positive gap counts: a file written two seconds after the stored date gives 2 s &gt;
		/// 0, so the result is true. A failure such as a missing file or an access error also
		/// returns true, forcing a reload attempt.
		/// </summary>
		private bool HasFileChanged(IDopFileSource fileSource)
		{
			try
			{
				DateTime lastWriteTimeUtc = File.GetLastWriteTimeUtc(fileSource.FullPath);
				TimeSpan timeSpan = lastWriteTimeUtc - fileSource.Metadata.ModificationDate.Value;
				return timeSpan.TotalSeconds > 0.0;
			}
			catch (Exception)
			{
				return true;
			}
		}

		/// <summary>
		/// The four cases are: no stored date and a sidecar date now present gives true; a stored
		/// date with none now gives true; both present gives true only if the sidecar is newer;
		/// neither present gives false.
		/// </summary>
		private bool HasXmpFileChanged(IDopFileSource fileSource)
		{
			if (!fileSource.Metadata.XmpModificationDate.HasValue)
			{
				if (this.xmpHelper.GetXmpModificationDate(fileSource) != null)
				{
					return true;
				}
			}
			else
			{
				DateTime? xmpModificationDate = this.xmpHelper.GetXmpModificationDate(fileSource);
				if (xmpModificationDate != null)
				{
					TimeSpan timeSpan = xmpModificationDate.Value - fileSource.Metadata.XmpModificationDate.Value;
					return timeSpan.TotalSeconds > 0.0;
				}
				return true;
			}
			return false;
		}

		private bool HasBodySupportChanged(IDopFileSource fileSource)
		{
			IDOPMetadata metadata = fileSource.Metadata;
			// This applies only when the body is unknown or no profiles match. In that case a
			// stored version different from the product full version triggers a reload.
			return (!metadata.BodyId.HasValue || !fileSource.HasMatchingCafs) && metadata.CameraBodySoftwareVersion != this.productDescription.ProductFullVersion;
		}

		private bool HasBodyAllowedChanged(IDopFileSource fileSource)
		{
			int cameraBodySoftwareEdition = fileSource.Metadata.CameraBodySoftwareEdition;
			// A stored edition of -1 never counts as a change. Any other stored edition that
			// differs from the current feature edition does.
			return cameraBodySoftwareEdition != -1 && cameraBodySoftwareEdition != (int)this.opticsProFeature.Edition;
		}

		/// <summary>
		/// With an installed profile, the source counts as changed only if that profile is gone
		/// from the cache. Otherwise it counts as changed when any profile now matches the rebuilt
		/// EXIF or the source has ambiguity. Metadata too incomplete to build EXIF gives false.
		/// </summary>
		private bool HasProfileChanged(IDopFileSource source)
		{
			if (source.HasInstalledCaf)
			{
				return !this.HasInstalledAndAvailableCaf(source);
			}
			using (IExif exif = this.BuildExifFromMetadata(source.Metadata))
			{
				if (exif != null)
				{
					return this.profileManager.GetAllMatchingProfiles(exif).Any<IProfile>() || source.HasCafAmbiguity;
				}
			}
			return false;
		}

		private bool HasInstalledAndAvailableCaf(IDopFileSource fileSource)
		{
			return fileSource.HasInstalledCaf && this.profilesCache.GetProfile(fileSource.CafId, true) != null;
		}

		private bool HasProfileListChanged(IDopFileSource fileSource)
		{
			return this.cafListVersion != fileSource.MatchedDBVersion;
		}

		private bool HasAmbiguityChanged(IDopFileSource fileSource)
		{
			// The ambiguity may now be resolved. Example: of three matching ids, two are no longer
			// in the cache, the count is 1, and the result is true.
			return fileSource.CafAmbiguity != null && fileSource.MatchingCafIds.Count((string x) => this.profilesCache.GetProfile(x, true) != null) == 1;
		}

		private bool IsMetadataEmpty(IDOPMetadata metadata)
		{
			return !metadata.ModificationDate.HasValue;
		}

		private bool HasMetadataChanged(IDOPMetadata metadata)
		{
			return !metadata.IsUpToDate;
		}

		private void ResetCannotProcess(IDopFileSource fileSource)
		{
			// Tolerates a null source or null metadata; the same holds for ResetIsBodyCalibrated.
			using (DOPDB.Instance.Lock(DbLockMode.Write))
			{
				if (fileSource != null && fileSource.Metadata != null)
				{
					((IDOPMetadataSetter)fileSource.Metadata).ResetCannotProcess();
				}
			}
		}

		private void ResetIsBodyCalibrated(IDopFileSource fileSource)
		{
			using (DOPDB.Instance.Lock(DbLockMode.Write))
			{
				if (fileSource != null && fileSource.Metadata != null)
				{
					((IDOPMetadataSetter)fileSource.Metadata).ResetIsBodyCalibrated();
				}
			}
		}

		/// <summary>
		/// Records support for the file at FullPath on the metadata; FindCannotProcessReason reads
		/// CannotProcessReason after calling it.
		/// </summary>
		private void IsImageSupported([NotNull] IDopFileSource fileSource)
		{
			using (DOPDB.Instance.Lock(DbLockMode.Write))
			{
				((IDOPMetadataSetter)fileSource.Metadata).IsImageSupported(fileSource.FullPath);
			}
		}

		/// <summary>
		/// Returns false when there is no EXIF; the load path ignores the result.
		/// </summary>
		private bool LoadMetadataFromExif(IDopFileSource fileSource, IExif exif)
		{
			bool result = false;
			if (exif != null)
			{
				result = this.metadataHelper.LoadFromExif((IDOPMetadataSetter)fileSource.Metadata, exif);
			}
			return result;
		}

		private bool LoadMetadataFromFile(IDopFileSource fileSource, out IImage imageInfo)
		{
			return ((IDOPMetadataSetter)fileSource.Metadata).LoadFromFilePath(fileSource.FullPath, out imageInfo);
		}

		/// <summary>
		/// The result tells RefreshLoadedSources whether to raise a change and keep the entry.
		/// </summary>
		private bool LoadMetadataFromProfile(IDopSource fileSource, IExif exif)
		{
			return exif != null && fileSource.LoadFromProfile(exif);
		}

		private void LoadMetadataIfNeeded(IDopFileSource fileSource)
		{
			// The whole check-and-load step runs under the upgradable read lock, so each write below
			// can take the write lock on its own while this one is still held.
			using (DOPDB.Instance.Lock(DbLockMode.UpgradableRead))
			{
				// Metadata that is still fresh still gets the current edition applied to its
				// body-allowed flag.
				if (!this.HasMetadataChanged(fileSource))
				{
					this.UpdateCameraBodyAllowed(fileSource);
					return;
				}
				Log.Helper.Metadata().Trace("Loading metadata for {0}", new object[]
				{
					fileSource.FullPath
				});
				IDOPMetadataSetter metadata = (IDOPMetadataSetter)fileSource.Metadata;
				IImage imageInfo;
				if (this.LoadMetadataFromFile(fileSource, out imageInfo))
				{
					try
					{
						// The resets clear flags left by an earlier load before support and EXIF
						// are evaluated again.
						this.ResetCannotProcess(fileSource);
						this.ResetIsBodyCalibrated(fileSource);
						this.IsImageSupported(fileSource);
						// The EXIF object is disposed after all three loaders use it; imageInfo
						// itself is disposed in finally.
						using (IExif exif = imageInfo.Exif)
						{
							this.UpdateCameraBodySoftwareVersion(fileSource);
							this.UpdateCameraBodyAllowed(fileSource);
							this.LoadMetadataFromExif(fileSource, exif);
							this.LoadMetadataFromProfile(fileSource, exif);
							this.xmpHelper.LoadFromXmp(fileSource, metadata, exif);
						}
						// IsUpToDate is set only on success, so after a failed load
						// HasMetadataChanged stays true and the next Load tries again.
						metadata.IsUpToDate = true;
						metadata.RaiseMetadataChanged();
					}
					catch (ExifException ex)
					{
						using (DOPDB.Instance.Lock(DbLockMode.Write))
						{
							// UnsupportedExif is ORed into any existing reason, so earlier bits
							// are kept.
							metadata.CannotProcessReason = new CannotProcessReason?(fileSource.Metadata.CannotProcessReason.GetValueOrDefault() | CannotProcessReason.UnsupportedExif);
						}
						Log.Helper.Metadata().Warn(ex, "Unable to load exif data for file: '{0}'", new object[]
						{
							fileSource.FullPath
						});
					}
					catch (Exception ex)
					{
						Log.Helper.Metadata().Warn(ex, "Unable to load exif data for file: '{0}'", new object[]
						{
							fileSource.FullPath
						});
					}
					finally
					{
						imageInfo.Dispose();
					}
				}
				else
				{
					// The file could not be read, so the path switches from loading to explaining
					// why.
					this.ResetCannotProcess(fileSource);
					this.FindCannotProcessReason(fileSource, metadata, imageInfo);
				}
			}
		}

		/// <summary>
		/// Tries the sources of a reason in turn: EXIF from a partial imageInfo if one exists, then
		/// the support check. UnknownError is the fallback, so metadata always ends up with some
		/// reason.
		/// </summary>
		private void FindCannotProcessReason(IDopFileSource fileSource, IDOPMetadataSetter metadata, IImage imageInfo)
		{
			using (DOPDB.Instance.Lock(DbLockMode.Write))
			{
				if (imageInfo != null)
				{
					using (IExif exif = imageInfo.Exif)
					{
						this.metadataHelper.LoadFromExif(metadata, exif);
					}
				}
				if (!((IDOPMetadata)metadata).CannotProcessReason.HasValue)
				{
					this.IsImageSupported(fileSource);
					if (!((IDOPMetadata)metadata).CannotProcessReason.HasValue)
					{
						metadata.CannotProcessReason = new CannotProcessReason?(CannotProcessReason.UnknownError);
					}
				}
			}
		}

		/// <summary>
		/// Stores the product version with the correction engine's blacklist hash appended, for
		/// example "x.y" followed by "." and the hash.
		/// </summary>
		private void UpdateCameraBodySoftwareVersion(IDopFileSource fileSource)
		{
			using (DOPDB.Instance.Lock(DbLockMode.Write))
			{
				((IDOPMetadataSetter)fileSource.Metadata).CameraBodySoftwareVersion = string.Format("{0}.{1}", this.productDescription.ProductFullVersion, this.correctionEngineConfiguration.BlackListHashCode);
			}
		}

		private void UpdateCameraBodyAllowed(IDopFileSource fileSource)
		{
			using (DOPDB.Instance.Lock(DbLockMode.Write))
			{
				((IDOPMetadataSetter)fileSource.Metadata).UpdateBodyAllowed((int)this.opticsProFeature.Edition);
			}
		}

		/// <summary>
		/// Reading the new version first makes every source whose MatchedDBVersion differs look
		/// stale on its next Load.
		/// </summary>
		private void ProfileListUpdated(IProfilesManager obj)
		{
			this.ReadCafListVersion();
			this.RefreshLoadedSources();
		}

		private void ProfilesChangedHandler(object sender, EventArgs e)
		{
			this.RefreshLoadedSources();
		}

		private void ReadCafListVersion()
		{
			this.cafListVersion = this.profileManager.ProfilesListVersion.ToString();
		}

		/// <summary>
		/// Holds the DB read lock and the map lock while it re-applies profile data to each live
		/// source in lens-id order. Entries are kept only when the profile load succeeds. Change
		/// events are raised after both locks are released, so handlers run outside them.
		/// </summary>
		private void RefreshLoadedSources()
		{
			IList<IDOPMetadataSetter> changedMetadata = new List<IDOPMetadataSetter>();
			using (DOPDB.Instance.Lock(DbLockMode.Read))
			{
				lock (this.loadedSourcesLock)
				{
					List<Guid> keysToRemove = new List<Guid>();
					using (IEnumerator<KeyValuePair<Guid, WeakReference>> enumerator = (from e in this.loadedSources
					orderby this.OrderSources(e)
					select e).GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<Guid, WeakReference> entry = enumerator.Current;
							if (entry.Value.IsAlive)
							{
								IDopFileSource fileSource = entry.Value.Target as IDopFileSource;
								if (fileSource != null && fileSource.Metadata != null)
								{
									using (IExif exif = this.BuildExifFromMetadata(fileSource.Metadata))
									{
										if (exif != null && this.LoadMetadataFromProfile(fileSource, exif))
										{
											changedMetadata.Add((IDOPMetadataSetter)fileSource.Metadata);
											continue;
										}
									}
								}
							}
							// Reached for a dead reference, a target that is not a file source,
							// missing metadata, EXIF that cannot be built, or a failed profile
							// load.
							keysToRemove.Add(entry.Key);
						}
					}
					foreach (Guid key in keysToRemove)
					{
						this.loadedSources.Remove(key);
					}
				}
			}
			foreach (IDOPMetadataSetter metadataSetter in changedMetadata)
			{
				metadataSetter.RaiseMetadataChanged();
			}
		}

		/// <summary>
		/// Sort key for RefreshLoadedSources. Dead or metadata-less entries give null, which the
		/// default string comparer places first.
		/// </summary>
		private string OrderSources(KeyValuePair<Guid, WeakReference> source)
		{
			if (source.Value.IsAlive)
			{
				IDopFileSource dopFileSource = source.Value.Target as IDopFileSource;
				if (dopFileSource != null && dopFileSource.Metadata != null)
				{
					return dopFileSource.Metadata.LensId;
				}
			}
			return null;
		}

		/// <summary>
		/// The version is read before the profile events are subscribed, so the first update
		/// compares against a known value.
		/// </summary>
		private void Initialize()
		{
			this.productDescription = Services.Helper.ServiceLocator().GetModule<IDopProductDescription>(null);
			this.profileManager = Services.Helper.ServiceLocator().GetModule<IProfilesManager>(null);
			this.profilesCache = Services.Helper.ServiceLocator().GetModule<IProfilesCache>(null);
			this.ReadCafListVersion();
			this.profileManager.ProfileListUpdated += this.ProfileListUpdated;
			this.profileManager.ProfilesAdded += this.ProfilesChangedHandler;
			this.profileManager.ProfilesRemoved += this.ProfilesChangedHandler;
		}

		/// <summary>
		/// Moves the ExifLoaded handler from the old context to the new one, so only the current
		/// context feeds ambiguity updates.
		/// </summary>
		private void CustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
		{
			if (oldContext != null)
			{
				oldContext.ExifLoaded -= this.ExifLoaded;
			}
			if (newContext != null)
			{
				newContext.ExifLoaded += this.ExifLoaded;
			}
		}

		private void ExifLoaded(ICustomizeContext context)
		{
			// Only single sources get focus ambiguity updates; other associated sources are
			// ignored.
			if (context.Source.AssociatedItem != null && context.Source.AssociatedItem.Source is IDopSingleSource)
			{
				this.UpdateFocusAmbiguity(context.Source.AssociatedItem.Source as IDopSingleSource, context.Exif);
			}
		}
	}
}
