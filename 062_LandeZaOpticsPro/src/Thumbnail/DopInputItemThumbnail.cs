/*
 * Keeps one input item's thumbnail in step with its source file, its correction settings, the
 * display ICC profile and the customize (preview) context. The bitmap lives in a shared cache
 * keyed by the item's Guid, and each entry records source size, modification date, CafId, settings
 * hash and rotation so that IsItemDeprecated can tell when it is stale.
 * NotifyThumbnailRefreshRequested serves a cached or embedded bitmap and asks the thumbnail
 * service for a corrected one. NotifyCorrectedThumbnailRequested renders that corrected bitmap
 * through the preview service when background processing is enabled. Events from the item, its
 * file source, the selection manager and the context provider drive refreshes and status changes
 * until Dispose detaches them, while a static preset-edition flag holds back some refreshes.
 */
#region

using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Media.Imaging;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.TargetRequests;
using LandeZa.OpticsPro.Caching;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro.DopCommon;
using PelveNex.CorrectionEngine;
using System.Windows.Media;
using LandeZa.OpticsPro.PresetManager;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Caching.Interfaces;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

#endregion

namespace LandeZa.OpticsPro.Thumbnail
{
    /// <summary>
    /// Thumbnail for one input item; status changes are reported through BitmapStatusChanged and
    /// new pixels through BitmapChanged, and callers must Dispose it to drop the event
    /// subscriptions.
    /// </summary>
    internal class DopInputItemThumbnail : IThumbnail, IDisposable
    {
        #region Fields

        /// <summary>
        /// File source taken from the item; it is replaced in OnSourceChanged and carries the
        /// AvailabilityChanged and CafStatusChanged subscriptions, which must move with it.
        /// </summary>
        private IDopFileSource source;
        /// <summary>
        /// Backing field for Status. SetInitialStates, ReloadThumbnailIfNeeded and
        /// UpdateBitmapStatus write it directly without raising BitmapStatusChanged, so their
        /// callers raise the event themselves.
        /// </summary>
        private ThumbnailStatus status;
        /// <summary>
        /// Last known settings hash. It is computed lazily in SettingsHash, overwritten with the
        /// stored hash by SetBitmapInCache and with the processed hash by
        /// ThumbnailProcessingChanged.
        /// </summary>
        private long? settingsHash;
        /// <summary>
        /// Item of the most recent non-null customize context, kept so that switching contexts
        /// during preset edition refreshes only when the edited item really changes; it is cleared
        /// whenever preset edition is off.
        /// </summary>
        private IDopItem previousItemInPresetEdition = null;

        /// <summary>
        /// Read once in the static constructor and shared by every instance; the priority is passed
        /// to the corrected preview provider.
        /// </summary>
        private static readonly int BackgroundProcessingPriority;
        /// <summary>
        /// When false, NotifyCorrectedThumbnailRequested does nothing, and the Loading status is
        /// forced only for the primary selected item.
        /// </summary>
        private static readonly bool BackgroundThumbnailsProcessingEnabled;

        private readonly IPreviewService previewService;

        private readonly IThumbnailService thumbnailService;

        private readonly IItemSourceCheckingService sourceCheckingService;

        private readonly IIccHelperService iccHelperService;

        /// <summary>
        /// Keyed by the input item's Guid, while entries store the source Guid, so an entry left
        /// over from a previous source fails IsCacheItemValid.
        /// </summary>
        private readonly ICache<Guid, CachedThumbnail> thumbnailCache;

        private readonly ICustomizeContextService customizeContextService;

        private readonly IDopSelectionManager selectionManager;

        private readonly IDopInputItem dopInputItem;

        private readonly ICustomizeContextThumbnailProvider thumbnailProvider;

        /// <summary>
        /// Embedded thumbnails wider or taller than this are resized to it, and it bounds the
        /// corrected render through ThumbnailTargetRequest.
        /// </summary>
        private readonly Size thumbnailBoundingSize;
        private readonly uint thumbnailMinimumScale;

        private readonly IPreviewSourceFactory previewSourceFactory;

        private readonly ICorrectionSettingsService correctionSettingsService;

        private readonly IDispatcherHelper dispatcherHelper;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Runs once for the type; because the handler is static, a single subscription to the
        /// shared preset manager updates InPresetEdition for all instances.
        /// </summary>
        static DopInputItemThumbnail()
        {
            BackgroundProcessingPriority = Properties.Settings.Default.ThumbnailBackgroundProcessingPriority;
            BackgroundThumbnailsProcessingEnabled = Properties.Settings.Default.BackgroundThumbnailsProcessingEnabled;
            PresetManager.PresetManager.SharedPresetManager.EditChanged += SharedPresetManagerEditChanged;
        }

        private static void SharedPresetManagerEditChanged(bool newEdit)
        {
            InPresetEdition = newEdit;
        }

        /// <summary>
        /// Fields are assigned before SetInitialStates and the registrations because the handlers
        /// read them. A null item source leaves source null, and RegisterSourceEvents then skips
        /// the source subscriptions.
        /// </summary>
        internal DopInputItemThumbnail([NotNull] IDopInputItem dopInputItem,
                                       [NotNull] ICustomizeContextThumbnailProvider thumbnailProvider,
                                       Size thumbnailBoundingSize, uint thumbnailMinimumScale,
                                       [NotNull] IPreviewService previewService,
                                       [NotNull] IThumbnailService thumbnailService,
                                       [NotNull] IItemSourceCheckingService sourceCheckingService,
                                       [NotNull] IIccHelperService iccHelperService,
                                       [NotNull] ICache<Guid, CachedThumbnail> thumbnailCache,
                                       [NotNull] ICustomizeContextService customizeContextService,
                                       [NotNull] IDopSelectionManager selectionManager,
                                       [NotNull] IPreviewSourceFactory previewSourceFactory,
                                       [NotNull] ICorrectionSettingsService correctionSettingsService,
                                       [NotNull] IDispatcherHelper dispatcherHelper)
        {
            this.dopInputItem = dopInputItem;
            this.thumbnailProvider = thumbnailProvider;
            this.thumbnailBoundingSize = thumbnailBoundingSize;
            this.thumbnailMinimumScale = thumbnailMinimumScale;
            // The item's source is expected to be a file source, which also holds metadata and a
            // single source.
            source = (IDopFileSource)dopInputItem.Source;
            this.previewService = previewService;
            this.thumbnailService = thumbnailService;
            this.sourceCheckingService = sourceCheckingService;
            this.iccHelperService = iccHelperService;
            this.thumbnailCache = thumbnailCache;
            this.customizeContextService = customizeContextService;
            this.selectionManager = selectionManager;
            this.previewSourceFactory = previewSourceFactory;
            this.correctionSettingsService = correctionSettingsService;
            this.dispatcherHelper = dispatcherHelper;
            
            SetInitialStates();
            
            RegisterEvents();

            RegisterItemEvents();

            RegisterSourceEvents();
        }

        #endregion Constructor

        #region Logic

        public override string ToString()
        {
            return $"DopInputItemThumbnail - {GetHashCode()} - {dopInputItem.Name}";
        }

        /// <summary>
        /// Drops the cache entry and resets the status field to NotLoaded without a status event;
        /// raising BitmapChanged makes views reread ThumbnailBitmap, which now returns null.
        /// </summary>
        internal void RemoveItemFromCache()
        {
            thumbnailCache.RemoveItem(dopInputItem.Guid);
            SetInitialStates();
            RaiseBitmapChanged();
        }

        #region Event handling

        /// <summary>
        /// Static, so every instance subscribes; when one instance stores a corrected thumbnail,
        /// other instances sharing the same item Guid (and hence the same cache entry) redraw.
        /// </summary>
        private static event Action<IThumbnail, Guid> NewThumbnailAvailable;

        private static bool InPresetEdition { get; set; }

        /// <summary>
        /// Computes the hash from the item's settings on first read only; later reads return the
        /// stored value until something assigns a new one.
        /// </summary>
        private long SettingsHash
        {
            get
            {
                if (!settingsHash.HasValue)
                {
                    settingsHash = dopInputItem.Settings.ComputeHash();
                }
                
                return settingsHash.Value;
            }
            set
            {
                settingsHash = value;
            }
        }

        /// <summary>
        /// Subscriptions here are mirrored in UnregisterEvents; the static NewThumbnailAvailable
        /// reference would otherwise keep this instance reachable after disposal.
        /// </summary>
        private void RegisterEvents()
        {
            iccHelperService.DisplayIccChanged += OnDisplayIccChanged;

            thumbnailProvider.NewImageAvailable += OnNewImageAvailable;
            thumbnailProvider.CustomizeContextChanged += OnCustomizeContextChanged;
            thumbnailProvider.ProcessingStatusChanged += ThumbnailProcessingChanged;

            selectionManager.PrimarySelectedItemChanged += OnPrimarySelectedItemChanged;

            NewThumbnailAvailable += OnNewThumbnailAvailable;
        }

        private void UnregisterEvents()
        {
            NewThumbnailAvailable -= OnNewThumbnailAvailable;

            selectionManager.PrimarySelectedItemChanged -= OnPrimarySelectedItemChanged;

            thumbnailProvider.NewImageAvailable -= OnNewImageAvailable;
            thumbnailProvider.CustomizeContextChanged -= OnCustomizeContextChanged;
            thumbnailProvider.ProcessingStatusChanged -= ThumbnailProcessingChanged;

            iccHelperService.DisplayIccChanged -= OnDisplayIccChanged;
        }

        private void RegisterItemEvents()
        {
            dopInputItem.SourceChanged += OnSourceChanged;
            dopInputItem.Settings.EndSettingsChanged += OnEndSettingsChanged;
            dopInputItem.RotationChanged += OnRotationChanged;
        }

        private void UnregisterItemEvents()
        {
            dopInputItem.Settings.EndSettingsChanged -= OnEndSettingsChanged;
            dopInputItem.SourceChanged -= OnSourceChanged;
            dopInputItem.RotationChanged -= OnRotationChanged;
        }

        /// <summary>
        /// Without a source there is nothing to watch; OnSourceChanged registers again once a file
        /// source arrives.
        /// </summary>
        private void RegisterSourceEvents()
        {
            if (source == null)
            {
                return;
            }

            source.AvailabilityChanged += OnSourceAvailabilityChanged;
            source.CafStatusChanged += OnCafStatusChanged;
        }

        private void UnregisterSourceEvents()
        {
            if (source == null)
            {
                return;
            }

            source.AvailabilityChanged -= OnSourceAvailabilityChanged;
            source.CafStatusChanged -= OnCafStatusChanged;
        }

        /// <summary>
        /// Reacts when the preview leaves this item with a stale cached entry. Outside preset
        /// edition it refreshes; in preset edition it does so only when the new context is on a
        /// different item than the last recorded one. With background processing disabled, only
        /// that preset case acts, by removing the entry so a fresh thumbnail must be built.
        /// </summary>
        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            if (!InPresetEdition)
            {
                previousItemInPresetEdition = null;
            }

            CachedThumbnail cachedThumbnail;
            if (oldContext != null && oldContext.Source.AssociatedItem == dopInputItem && dopInputItem.Source != null &&
                thumbnailCache.TryGetItem(dopInputItem.Guid, out cachedThumbnail) && IsItemDeprecated(cachedThumbnail))
            {
                if (!InPresetEdition || (InPresetEdition && newContext!=null && previousItemInPresetEdition != newContext.Source.AssociatedItem))
                {
                    if (BackgroundThumbnailsProcessingEnabled)
                    {
                        RequestThumbnailRefresh();
                    }
                    else
                    {
                        if (InPresetEdition && newContext != null && previousItemInPresetEdition != newContext.Source.AssociatedItem)
                        {
                            RemoveItemFromCache();
                        }
                    }
                }              
            }

            // Recorded after the checks above, so the comparison always uses the item of the
            // previous context.
            if (newContext!=null)
            {
                previousItemInPresetEdition = newContext.Source.AssociatedItem;
            }

            // A preview error on this item ends its processing state: long.MinValue is stored as
            // the settings hash, so the next processing start with a real hash shows Loading
            // again.
            if (newContext != null && newContext.HasPreviewError)
            {
                ThumbnailProcessingChanged(newContext.Source.AssociatedItem, long.MinValue, false);
            }
        }

        /// <summary>
        /// Only used when background processing is off, because then the primary selected item is
        /// the one being processed. Losing primary selection recomputes the status from the cached
        /// bitmap, which clears a forced Loading. Gaining it with a stale entry from the current
        /// source shows Loading unless the item cannot be processed.
        /// </summary>
        private void OnPrimarySelectedItemChanged(object sender, PrimarySelectedItemChangedEventArgs e)
        {
            if (BackgroundThumbnailsProcessingEnabled)
            {
                return;
            }

            if (e.OldPrimarySelectedItem == dopInputItem)
            {
                if (UpdateBitmapStatus(ThumbnailBitmap, true))
                {
                    RaiseStatusChanged();
                }
                return;
            }

            CachedThumbnail cachedThumbnail;
            if (e.NewPrimarySelectedItem==dopInputItem &&
                thumbnailCache.TryGetItem(dopInputItem.Guid, out cachedThumbnail) &&
                IsCacheItemValid(cachedThumbnail))
            {
                bool deprecated = IsItemDeprecated(cachedThumbnail);
                if (deprecated)
                {
                    if (!dopInputItem.CannotProcessReason.HasValue)
                    {
                        Status = ThumbnailStatus.Loading;
                    }
                }                
            }
        }

        // Avoid cross thread issue when reset states in constructor
        private void SetInitialStates()
        {
            // Writes the field rather than Status, so no status event fires during construction or
            // RemoveItemFromCache.
            status = ThumbnailStatus.NotLoaded;
            Rotation = ImageRotation.None;
            Priority = ProcessingServicePriority.Lowest;
        }

        /// <summary>
        /// Receives images produced by the customize context provider and ignores those for other
        /// items. Metadata is required because the cache entry records source size and date.
        /// </summary>
        private void OnNewImageAvailable(ICustomizeContextSource contextSource, IImage image,
                                         uint scale, Rectangle region, ICorrectionSettings sourceSettings)
        {
            if (contextSource.AssociatedItem != dopInputItem)
            {
                return;
            }

            IDOPMetadata metadata = source.Metadata;
            if (metadata == null)
            {
                return;
            }

            BitmapSource bitmapSource = image.ToBitmapSource();
            if (bitmapSource == null)
            {
                return;
            }

            // Freezing lets the bitmap be read from threads other than the one that created it.
            bitmapSource.Freeze();
            // Metadata rotation is an EXIF orientation; a missing value defaults to 1.
            Rotation = ExifHelper.GetRotationFromExif(metadata.Rotation.GetValueOrDefault(1));

            // Stored as Corrected with validateSettings false, so the recorded hash comes from the
            // settings that rendered this image.
            SetBitmapInCache(bitmapSource, CachedThumbnail.ThumbnailType.Corrected, sourceSettings,false);

            if (UpdateBitmapStatus(bitmapSource, true))
            {
                RaiseStatusChanged();
            }

            // Even if the image has not changed, the invalidation might have been
            // triggered by a new/modified overlay. In that case, we need to refresh thumbnail
            RaiseBitmapChanged();
        }

        /// <summary>
        /// Skips its own notification; any other instance showing the same item redraws from the
        /// shared cache entry.
        /// </summary>
        private void OnNewThumbnailAvailable(IThumbnail sender, Guid id)
        {
            if (this == sender)
            {
                return;
            }

            if (dopInputItem.Guid == id)
            {
                // Refresh the thumbnail
                RaiseBitmapChanged();
            }
        }

        /// <summary>
        /// The hash identifies the settings being processed. Example: known hash 10, processing
        /// starts with hash 11, so the status becomes Loading; when processing ends the status is
        /// recomputed from the cached bitmap, and 11 is kept for the next comparison.
        /// </summary>
        private void ThumbnailProcessingChanged(IDopItem sender, long hash, bool isProcessing)
        {
            if (sender != dopInputItem)
            {
                return;
            }

            //if the setings changed while the thumb was processing
            if (isProcessing && SettingsHash != hash)
            {
                Status = ThumbnailStatus.Loading;
            }
            
            if (!isProcessing && UpdateBitmapStatus(ThumbnailBitmap, true))
            {
                RaiseStatusChanged();
            }

            SettingsHash = hash;
        }

        private void OnCafStatusChanged(IDopSingleSource s)
        {
            RequestThumbnailRefresh();
        }

        /// <summary>
        /// A thumbnail that was never loaded has nothing to redraw. Otherwise a missing bitmap
        /// resets the status, and BitmapChanged makes views reread the bitmap for the new profile.
        /// </summary>
        private void OnDisplayIccChanged(ImageIccProfile oldProfile, ImageIccProfile newProfile)
        {
            if (Status != ThumbnailStatus.NotLoaded)
            {
                if (ThumbnailBitmap == null)
                {
                    Status = ThumbnailStatus.NotLoaded;
                }
                RaiseBitmapChanged();
            }
        }

        /// <summary>
        /// Equal hashes mean nothing effective changed. When the item is not open in the customize
        /// context, a refresh is requested here; otherwise the preview handles it.
        /// </summary>
        private void OnEndSettingsChanged(ICorrectionSettings sender, long previousSettingsHash, long currentSettingsHash)
        {
            if (previousSettingsHash == currentSettingsHash)
            {
                //item was refreshed (view management) already recalculated
                return;
            }

            //if the item is being previewed, the preview will take care of refreshing the thumb when idle,
            //not notifying thumbnailsChanged

            ICustomizeContext dataContext = customizeContextService.Context;
            if (dataContext == null || dataContext.Source.AssociatedItem != dopInputItem)
            {
                RequestThumbnailRefresh();
            }
        }

        /// <summary>
        /// Only file sources are accepted; any other new source leaves the current one and its
        /// subscriptions in place. Unsubscribing before the swap and subscribing after it keeps
        /// handlers off the old source.
        /// </summary>
        private void OnSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            var fileSource = newSource as IDopFileSource;
            if (fileSource != null)
            {
                UnregisterSourceEvents();
                source = fileSource;
                UpdateStatusFromSourceAvailability(source.IsAvailable);
                RegisterSourceEvents();
                RequestValidityCheck();
                RequestThumbnailRefresh();
            }
        }

        /// <summary>
        /// The notification can arrive off the dispatcher thread, so the status update is
        /// dispatched; source is read when the delegate runs, which may be a newer source by then.
        /// </summary>
        private void OnSourceAvailabilityChanged()
        {
            dispatcherHelper.DispatchAsync(delegate
            {
                UpdateStatusFromSourceAvailability(source.IsAvailable);
            });
        }

        private void OnRotationChanged()
        {
            RequestThumbnailRefresh();
        }

        /// <summary>
        /// Unavailable always means Missing. Available only moves Missing back to Loaded, and other
        /// states are left alone.
        /// </summary>
        private void UpdateStatusFromSourceAvailability(bool isAvailable)
        {
            if (!isAvailable)
            {
                Status = ThumbnailStatus.Missing;
            }
            else
            {
                if (Status == ThumbnailStatus.Missing && source.IsAvailable)
                {
                    Status = ThumbnailStatus.Loaded;
                }
            }
        }

        #endregion Event handling

        #region BitmapSource management

        /// <summary>
        /// Asks the checking service to check the current source; ThumbnailBitmap calls this on
        /// every read.
        /// </summary>
        private void RequestValidityCheck()
        {
            sourceCheckingService.RequestSourceAvailabilityCheck(source);
        }

        private void RaiseNewThumbnailAvailable()
        {
            if (NewThumbnailAvailable != null)
            {
                NewThumbnailAvailable(this, dopInputItem.Guid);
            }
        }

        private void RaiseBitmapChanged()
        {
            if (BitmapChanged != null)
            {
                BitmapChanged(this);
            }
        }

        private void RaiseStatusChanged()
        {
            if (BitmapStatusChanged != null)
            {
                BitmapStatusChanged(this);
            }
        }

        /// <summary>
        /// Builds a cache entry from the source metadata and replaces any entry under the item
        /// Guid. If metadata is missing nothing is stored. As a side effect settingsHash takes the
        /// stored hash, so SettingsHash matches the cached entry.
        /// </summary>
        private void SetBitmapInCache(BitmapSource imageToSet, CachedThumbnail.ThumbnailType type,
                                      ICorrectionSettings correctionSettings,
                                      bool validateSettings = true)
        {
            var metadata = source.Metadata;
            if (metadata == null)
            {
                return;
            }
            // Missing size is recorded as 0, and IsItemDeprecated compares against the same
            // default.
            ulong dataSize = (ulong) metadata.DataSize.GetValueOrDefault(0);
            var id = source.Guid;
            // The ticks are relabelled as UTC without conversion; IsItemDeprecated builds its
            // comparison value the same way so the two match.
            DateTime modificationTime = new DateTime(metadata.ModificationDate.GetValueOrDefault(DateTime.UtcNow).Ticks,
                                                     DateTimeKind.Utc);
            var rotation = Rotation;
            settingsHash = CachedCorrectedImageBase.GetSettingsHash(correctionSettings, dopInputItem, validateSettings);
            var cafId = source.CafId;
            var cachedThumbnail = new CachedThumbnail(string.Empty, 0, 0, dataSize, id, modificationTime, settingsHash.GetValueOrDefault(), rotation, cafId);
            cachedThumbnail.Bitmap = imageToSet;
            cachedThumbnail.Type = type;
            // The ICC conversion happens under the entry's own lock, right after the entry is
            // inserted.
            lock (cachedThumbnail.ImageLock)
            {
                thumbnailCache.SetItem(dopInputItem.Guid, cachedThumbnail);
                if (imageToSet != null && CachedCorrectedImageBase.ColorContext != null)
                {
                    cachedThumbnail.ApplyDisplayIcc();
                }
            }
        }

        /// <summary>
        /// An entry is valid only when it was made for the current source.
        /// </summary>
        private bool IsCacheItemValid(CachedThumbnail cachedThumbnail)
        {
            if (cachedThumbnail.SourceId != source.Guid)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in order and the first mismatch returns true. Any type other than Corrected
        /// counts as stale, so embedded thumbnails always lead to a corrected request. Without
        /// metadata nothing can be compared and the entry is kept.
        /// </summary>
        private bool IsItemDeprecated(CachedThumbnail cachedThumbnail)
        {
            if (cachedThumbnail.Type != CachedThumbnail.ThumbnailType.Corrected)
            {
                CachingLogExtension.Caching(Log.Helper)
                    .Trace("ItemDeprecated - Thumbnail is not corrected");
                return true;
            }

            IDOPMetadata metadata = source.Metadata;
            if (metadata == null)
            {
                CachingLogExtension.Caching(Log.Helper)
                    .Trace("ItemDeprecated - Metadata invalid");
                return false;
            }

            if ((long) cachedThumbnail.SourceSize != metadata.DataSize.GetValueOrDefault(0))
            {
                CachingLogExtension.Caching(Log.Helper)
                    .Trace("ItemDeprecated - SourceSize mismatch");
                return true;
            }

            if (cachedThumbnail.SourceModificationDate !=
                new DateTime(metadata.ModificationDate.GetValueOrDefault(DateTime.UtcNow).Ticks, DateTimeKind.Utc))
            {
                CachingLogExtension.Caching(Log.Helper)
                    .Trace("ItemDeprecated - SourceModificationDate mismatch");
                return true;
            }

            if (!StringHelper.AreEqual(cachedThumbnail.CafId, source.CafId))
            {
                CachingLogExtension.Caching(Log.Helper)
                    .Trace("ItemDeprecated - CafId mismatch");
                return true;
            }

            // The comparison hash is computed from the validated current settings, as in
            // NotifyCorrectedThumbnailRequested, so a matching entry reflects what a new render
            // would produce.
            if (cachedThumbnail.SettingsHash !=
                CachedCorrectedImageBase.GetSettingsHash(dopInputItem.Settings, dopInputItem, true))
            {
                CachingLogExtension.Caching(Log.Helper)
                    .Trace("ItemDeprecated - SettingHash mismatch");
                return true;
            }

            // Entries built by SetBitmapInCache hold their bitmap in memory, so only an entry with
            // neither a bitmap nor a file at its path fails here.
            if (!File.Exists(cachedThumbnail.Path) && cachedThumbnail.Bitmap==null)
            {
                CachingLogExtension.Caching(Log.Helper)
                    .Trace("ItemDeprecated - Path or file error");
                return true;
            }

            return false;
        }

        /// <summary>
        /// When the entry's bitmap is not in memory it is loaded from the entry's path, and
        /// corrected bitmaps get the display ICC once. The status field is reset without an event,
        /// so the caller's UpdateBitmapStatus reports the move to Loaded as a change.
        /// </summary>
        private void ReloadThumbnailIfNeeded(CachedThumbnail cachedThumbnail)
        {
            if (cachedThumbnail.Bitmap == null)
            {
                status = ThumbnailStatus.NotLoaded;
                cachedThumbnail.LoadBitmap();
                // Apply icc to the bitmap if we were able to load it
                if (cachedThumbnail.Bitmap != null && cachedThumbnail.Type == CachedThumbnail.ThumbnailType.Corrected && 
                    CachedCorrectedImageBase.ColorContext != null && 
                    !cachedThumbnail.IsIccApplied)
                {
                        cachedThumbnail.ApplyDisplayIcc();
                }
            }
        }

        /// <summary>
        /// Picks the status by precedence: an unavailable source gives Missing, no bitmap gives
        /// NotLoaded, and a completed bitmap gives Loaded and refreshes SettingsHash from the
        /// current settings. A bitmap that is not completed leaves the status as is. Returns
        /// whether it changed and raises no event.
        /// </summary>
        private bool UpdateBitmapStatus(BitmapSource bitmap, bool isLoadingCompleted)
        {
            bool changed = false;

            if (!source.IsAvailable)
            {
                changed = status != ThumbnailStatus.Missing;
                status = ThumbnailStatus.Missing;
            }
            else if (bitmap == null)
            {
                changed = status != ThumbnailStatus.NotLoaded;
                status = ThumbnailStatus.NotLoaded;
            }
            else if (isLoadingCompleted)
            {
                SettingsHash = dopInputItem.Settings.ComputeHash();
                changed = status != ThumbnailStatus.Loaded;
                status = ThumbnailStatus.Loaded;
            }

            return changed;
        }

        /// <summary>
        /// Loads the small image stored in the file. Example with bounds 160x120: a 200x100 image
        /// exceeds the width, so it is converted to Bgra32 and resized; a 150x100 image is
        /// converted to Rgb24 and frozen. Any exception is logged and gives null.
        /// </summary>
        private BitmapSource GetEmbeddedThumbnail()
        {
            var path = source.FullPath;
            try
            {
                // LoadSmallImage try to decapsulate the thumbnail but when
                // the image is a TIFF, ORF or RW, LoadSmallImage loads a second image so 
                // the returned image can be large if the raw image is large
                using (IImage image = ImageIO.Instance.LoadSmallImage(path, FileFormat.FileFormatUnknown, LoadImageOptions.AllFalse))
                {
                    BitmapSource bitmapSource;
                    if (image.Width > (ulong)thumbnailBoundingSize.Width ||
                        image.Height > (ulong)thumbnailBoundingSize.Height)
                    {
                        // WIC decoder doesn't necessarily support 24bppBGR
                        bitmapSource = image.ToBitmapSource(System.Windows.Media.PixelFormats.Bgra32);
                        // So, we generate a thumbnail because image is too big
                        bitmapSource = WriteableBitmapHelper.ResizeBitmap((WriteableBitmap)bitmapSource, thumbnailBoundingSize);
                    }
                    else
                    {
                        bitmapSource = image.ToBitmapSource(System.Windows.Media.PixelFormats.Rgb24);
                        // Even thought it is already a thumbnail, it should be frozen in order to be
                        // handled by the UI thread and perform better on the GPU

                        // On some rare cases, bitmapSource is null
                        if (bitmapSource != null)
                        {
                            bitmapSource.Freeze();
                        }
                    }

                    ThumbnailLogExtension.Thumbnail(Log.Helper).Trace("Loaded thumbnail from image '{0}'", path);
                    return bitmapSource;
                }
            }
            catch (Exception ex)
            {
                // LoadImage already  has a logging mecanism but we don't want
                // to raise an exception in this case.
                CommonLogExtension.Image(Log.Helper).Warn(ex, "Unable to load preview for image: '{0}'",
                                                         path);
                return null;
            }
        }

        /// <summary>
        /// Hands this thumbnail to the thumbnail service for corrected processing.
        /// </summary>
        private void RequestCorrectedThumbnail()
        {
            thumbnailService.RequestCorrectedThumbnail(this);
        }

        #endregion BitmapSource management

        #region IThumbnail

        #region Properties

        /// <summary>
        /// Reading has side effects: it requests a source availability check and copies the entry's
        /// rotation into Rotation. It can return null when there is no entry or when the entry's
        /// bitmap is not loaded.
        /// </summary>
        public BitmapSource ThumbnailBitmap
        {
            get
            {
                RequestValidityCheck();

                CachedThumbnail cachedThumbnail;
                if (thumbnailCache.TryGetItem(dopInputItem.Guid, out cachedThumbnail))
                {
                    Rotation = cachedThumbnail.Rotation;
                    return cachedThumbnail.Bitmap;
                }

                return null;
            }
        }

        /// <summary>
        /// The setter raises BitmapStatusChanged only on a real change.
        /// </summary>
        public ThumbnailStatus Status
        {
            get { return status; }
            private set
            {
                if (status == value)
                {
                    return;
                }

                status = value;
                RaiseStatusChanged();
            }
        }

        public ImageRotation Rotation { get; set; }

        public ProcessingServicePriority Priority { get; set; }

        /// <summary>
        /// Nothing when the item has no cache entry.
        /// </summary>
        internal CachedThumbnail.ThumbnailType ThumbnailType
        {
            get
            {
                CachedThumbnail cachedThumbnail;
                if (!thumbnailCache.TryGetItem(dopInputItem.Guid, out cachedThumbnail))
                {
                    return CachedThumbnail.ThumbnailType.Nothing;
                }

                return cachedThumbnail.Type;
            }
        }

        #endregion Properties

        #region Events

        public event Action<IThumbnail> BitmapChanged;
        public event Action<IThumbnail> BitmapStatusChanged;

        #endregion Events

        #region Methods

        /// <summary>
        /// During preset edition the primary selected item is left to the preview. With a cached
        /// entry for the current source: a stale one shows Loading where allowed and a corrected
        /// render is requested, the bitmap is reloaded if needed, and its status is updated, with
        /// loading counted as complete only when not Loading. Without a usable bitmap it falls back
        /// to the embedded thumbnail.
        /// </summary>
        public void NotifyThumbnailRefreshRequested()
        {
            if (InPresetEdition && selectionManager.PrimarySelectedItem==dopInputItem)
            {
                return;
            }
            CachedThumbnail cachedThumbnail;
            if (thumbnailCache.TryGetItem(dopInputItem.Guid, out cachedThumbnail) && IsCacheItemValid(cachedThumbnail))
            {
                bool deprecated = IsItemDeprecated(cachedThumbnail);
                if (deprecated)
                {
                    // When background thumbnails are not computed anymore
                    // we need to enforce processing status for better user experience
                    if (BackgroundThumbnailsProcessingEnabled || selectionManager.PrimarySelectedItem == dopInputItem)
                    {
                        if (!dopInputItem.CannotProcessReason.HasValue)
                        {
                            Status = ThumbnailStatus.Loading;
                        }
                    }


                    RequestCorrectedThumbnail();
                }

                ReloadThumbnailIfNeeded(cachedThumbnail);

                if (cachedThumbnail.Bitmap != null)
                {
                    Rotation = cachedThumbnail.Rotation;
                    // While Loading the second argument is false, so a stale cached bitmap stays
                    // visible without turning the status to Loaded.
                    if (UpdateBitmapStatus(cachedThumbnail.Bitmap, (Status != ThumbnailStatus.Loading)))
                    {
                        RaiseStatusChanged();
                    }
                    return;
                }
            }

            // When background thumbnails are not computed anymore
            // we need to enforce processing status for better user experience
            if (BackgroundThumbnailsProcessingEnabled || selectionManager.PrimarySelectedItem == dopInputItem)
            {
                if (!dopInputItem.CannotProcessReason.HasValue)
                {
                    Status = ThumbnailStatus.Loading;
                }
            }
            // With background processing on, the embedded image does not count as completed and
            // the status stays Loading until the corrected render arrives; a null image gives
            // NotLoaded or Missing.
            var embeddedThumbnail = GetEmbeddedThumbnail();
            var loadingCompleted = !BackgroundThumbnailsProcessingEnabled;
            var statusChanged = UpdateBitmapStatus(embeddedThumbnail, loadingCompleted);
            if (embeddedThumbnail != null)
            {
                // Cached as Source type, which IsItemDeprecated always treats as stale, so the
                // corrected request that follows replaces it.
                SetBitmapInCache(embeddedThumbnail, CachedThumbnail.ThumbnailType.Source, dopInputItem.Settings);
                RaiseBitmapChanged();
                RequestCorrectedThumbnail();
            }

            if (statusChanged)
            {
                RaiseStatusChanged();
            }
        }

        /// <summary>
        /// Renders the corrected thumbnail synchronously; it only runs when background processing
        /// is enabled and the item can be processed. Settings are cloned and validated so edits
        /// made during the render do not affect it.
        /// </summary>
        public void NotifyCorrectedThumbnailRequested(CancellationToken cancellationToken)
        {
            if (!BackgroundThumbnailsProcessingEnabled)
            {
                return;
            }

            if (dopInputItem.CannotProcessReason.HasValue)
            {
                return;
            }

            bool loadingCompleted;
            var previewSource = previewSourceFactory.Create(source.FullPath, source.CafId, SourceMode.Original);
            using (
                var validatedSettings = new ValidatedSettings(dopInputItem,
                                                               dopInputItem.Settings.Clone(),
                                                               correctionSettingsService,
                                                               ValidatorCompatibility.WhenPreviewProcessingItem))
            {
                ITargetRequest targetRequest = new ThumbnailTargetRequest(thumbnailBoundingSize, thumbnailMinimumScale);
                BitmapSource bitmap;
                using (var provider = new CorrectedPreviewProvider(previewService, previewSource,
                                                                    TargetMode.Preview,
                                                                    BackgroundProcessingPriority,
                                                                    thumbnailProvider.CorrectionFilter, targetRequest))
                {
                    // Cancellation is checked only after the render; returning then leaves the
                    // status and the cache unchanged.
                    bitmap = provider.GetCorrectedBitmap(validatedSettings, System.Windows.Media.PixelFormats.Rgb24);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                }

                // Holds whether the status changed, and the event is raised after the using block.
                loadingCompleted = UpdateBitmapStatus(bitmap, true);

                // /!\Check thumbnail was not partially corrected, because of new revision
                // reajusting the correction pipe in preview.
                var metadata = source.Metadata;
                if (bitmap != null && metadata != null)
                {
                    Rotation = ExifHelper.GetRotationFromExif(metadata.Rotation.GetValueOrDefault(1));
                    // Example: if the settings change during the render, the two hashes differ and
                    // the bitmap is discarded without being cached, while the status update above
                    // still applies.
                    long providerHash = CachedCorrectedImageBase.GetSettingsHash(validatedSettings, dopInputItem,true);
                    long settingsHash = CachedCorrectedImageBase.GetSettingsHash(dopInputItem.Settings, dopInputItem,true);
                    if (providerHash == settingsHash)
                    {
                        // Validated settings (providerHash) are kept into the cache in order to recognize
                        // if the final settings (dopInputItem.Settings) are different from validated/displayed settings or not
                        SetBitmapInCache(bitmap, CachedThumbnail.ThumbnailType.Corrected, validatedSettings);
                        // Lets other instances showing the same item redraw from the updated cache
                        // entry.
                        RaiseNewThumbnailAvailable();
                        // We need to refresh the thumbnail in the case of unmanaged ratio
                        RaiseBitmapChanged();
                    }
                }
            }

            if (loadingCompleted)
            {
                RaiseStatusChanged();
            }
        }

        /// <summary>
        /// Delegates to the thumbnail service, which decides when the refresh runs.
        /// </summary>
        public void RequestThumbnailRefresh()
        {
            thumbnailService.RequestThumbnailRefresh(this);
        }

        #endregion Methods

        #endregion

        #region IDisposable

        /// <summary>
        /// Detaches handlers in reverse order of registration and cancels any pending work for this
        /// thumbnail in the service.
        /// </summary>
        public void Dispose()
        {
            UnregisterSourceEvents();
            UnregisterItemEvents();
            UnregisterEvents();
            thumbnailService.CancelThumbnail(this);
        }

        #endregion

        #endregion Logic
    }
}
