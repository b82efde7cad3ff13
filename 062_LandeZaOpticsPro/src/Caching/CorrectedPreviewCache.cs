/*
 * Keeps corrected previews keyed by item Guid in two tiers: a memory cache limited by item count
 * and an on-disk cache under a Previews folder limited by file size. The tiers are built on first
 * access, combined when both succeed, and otherwise the one that succeeded is used alone.
 * Initialize must run first: it builds the preview provider, which sizes previews to the largest
 * screen edge capped at 1920, and subscribes to its events. Each new preview image only replaces a
 * remembered pending preview, and a background queue writes it into the cache when the customize
 * context changes or on Dispose. lastPreviewSavingLock guards the pending preview and its
 * item-deleted subscription.
 */
namespace LandeZa.OpticsPro.Caching
{
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.WindowsAPICodePack.Shell;
    using PostSharp.Patterns.Contracts;

    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.CorrectionFilters;
    using LandeZa.OpticsPro.CustomizationContext;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using LandeZa.OpticsPro.Interfaces.CustomizationContext;
    using LandeZa.OpticsPro.Interfaces.OutputSettings;
    using LandeZa.OpticsPro.Interfaces.Preview;
    using LandeZa.OpticsPro.Properties;
    using PelveNex.Caching;
    using PelveNex.Caching.Interfaces;
    using PelveNex.Caching.Interfaces.CacheOptions;
    using PelveNex.Caching.Monitors;
    using PelveNex.Caching.Options;
    using PelveNex.CorrectionEngine.Image;
    using PelveNex.CorrectionEngine.Initialization;
    using PelveNex.CorrectionEngine.Interfaces.Image;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Helpers;
    using PelveNex.Logger.Extension;
    using PelveNex.Threading;

    /// <summary>
    /// CorrectedPreviewCache is a special cache component for storing corrected previews.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CorrectedPreviewCache : ICorrectedPreviewCache
    {
        /// <summary>
        /// Recorded as the current profile of each queued preview, which is queued with
        /// IsIccApplied false; SetItemInCache applies the display ICC after storing.
        /// </summary>
        private const ImageIccProfile DefaultIccProfile = ImageIccProfile.sRGB;

        /// <summary>
        /// MinimumPreviewCacheScale is passed to the engine's bounding-scale helper, and
        /// MaximumPreviewCacheScale floors that helper's result through Math.Max, so a result of 0
        /// becomes 1.
        /// </summary>
        private const int MaximumPreviewCacheScale = 1;
        private const int MinimumPreviewCacheScale = 4;

        /// <summary>
        /// Upper limit on the preview edge; InitPreviewProvider takes the smaller of this and the
        /// largest screen edge.
        /// </summary>
        private const int MaximumPreviewCacheImageSize = 1920;

        /// <summary>
        /// One shared filter instance, handed to the preview provider.
        /// </summary>
        private static readonly ICorrectionFilter CorrectionFilter = new PreviewCorrectionFilters("Preview");

        private readonly int processingPriority;
        /// <summary>
        /// Fed by SaveLastCachedItem and drained by SetItemInCache, so cache writes run on the
        /// queue's thread and not on the thread that raised the event.
        /// </summary>
        private readonly BackgroundQueue<Tuple<Guid, CachedPreview>> cacheFeedQueue;
        private readonly object lastPreviewSavingLock;
        private readonly Lazy<ICacheService> lazyCacheService;
        private readonly IIccHelperService iccService;
        private readonly Lazy<ICustomizeContextService> customizeContextService;
        private readonly IPreviewService previewService;

        /// <summary>
        /// Newest preview from the provider: source, image, scale and settings. It is held here
        /// rather than cached at once, and only SaveLastCachedItem turns it into a cache entry;
        /// null means nothing is pending.
        /// </summary>
        private Tuple<ICustomizeContextSource, IImage, uint, ICorrectionSettings> lastPreview;
        private CustomizeContextThumbnailProvider previewProvider;
        private ICache<Guid, IPreviewCachedImage> cache;
        /// <summary>
        /// Item whose ItemDeleted event is subscribed while a preview is pending, kept so
        /// ResetLastPreview can unsubscribe from it.
        /// </summary>
        private IDopItem lastPreviewItem;
        /// <summary>
        /// Preview edge limit in pixels, set in InitPreviewProvider and read by
        /// ComputeThumbnailSize; it is 0 until Initialize runs.
        /// </summary>
        private int dimensionThreshold;
        private bool disposed;
        /// <summary>
        /// Monitor of the disk tier read by CurrentCacheSize; it is null until the cache is first
        /// built, or if the disk tier failed.
        /// </summary>
        private ItemsSizeMonitor<Guid, IPreviewCachedImage> diskSizeMonitor;

        /// <summary>
        /// Only stores dependencies and creates the feed queue. The cache is built on first access,
        /// and the provider is built in Initialize.
        /// </summary>
        [ImportingConstructor]
        public CorrectedPreviewCache([NotNull]Lazy<ICacheService> lazyCacheService, [NotNull]IIccHelperService iccService, [NotNull]Lazy<ICustomizeContextService> customizeContextService, [NotNull]IPreviewService previewService)
        {
            this.processingPriority = Settings.Default.PreviewCacheProcessingPriority;
            this.lastPreviewSavingLock = new object();

            this.lazyCacheService = lazyCacheService;
            this.iccService = iccService;
            this.customizeContextService = customizeContextService;
            this.previewService = previewService;

            this.cacheFeedQueue = new BackgroundQueue<Tuple<Guid, CachedPreview>>(
                this.SetItemInCache, new StandardThreadProvider(ThreadPriority.Normal, 200), 1, true);
        }

        /// <summary>
        /// Resolves the lazy cache service and builds the tiers on first access. If both tiers
        /// fail, the cache stays null, the getter returns null, and the next access tries again.
        /// </summary>
        private ICache<Guid, IPreviewCachedImage> Cache
        {
            get
            {
                if (this.cache == null)
                {
                    ICache<Guid, IPreviewCachedImage> memoryCache = this.InitMemoryCache();
                    ICache<Guid, IPreviewCachedImage> persistentCache = this.InitPersistentCache(this.lazyCacheService.Value);

                    if (memoryCache != null && persistentCache != null)
                    {
                        this.cache = new DualCache<Guid, IPreviewCachedImage>(memoryCache, persistentCache);
                    }
                    else if (memoryCache != null)
                    {
                        this.cache = memoryCache;
                        Log.Helper.Caching().Warn("Failed to initialize persistent cache, CorrectedPreviewCache will use memory cache only");
                    }
                    else if (persistentCache != null)
                    {
                        this.cache = persistentCache;
                        Log.Helper.Caching().Warn("Failed to initialize memory cache, CorrectedPreviewCache will use persistent cache only");
                    }
                }

                return this.cache;
            }
        }

        private CustomizeContextThumbnailProvider InitPreviewProvider()
        {
            var screenResolutions = Screen.AllScreens;

            // Example: screens of 2560x1440 and 1920x1080 give a largest edge of 2560, so
            // dimensionThreshold becomes min(2560, 1920) = 1920; a single 1366x768 screen gives
            // 1366.
            var maxWidth = screenResolutions.Max(s => Math.Max(s.Bounds.Width, s.Bounds.Height));

            dimensionThreshold = Math.Min(maxWidth, MaximumPreviewCacheImageSize);

            var provider = new CustomizeContextThumbnailProvider(
                this.customizeContextService.Value,
                this.previewService,
                CorrectionFilter,
                this.ComputeThumbnailSize,
                null,
                this.processingPriority,
                QualityMode.HighQuality);
            // The provider is created in every case, and the ProcessPreviewCache setting decides
            // whether it is enabled.
            provider.IsEnabled = Settings.Default.ProcessPreviewCache;

            return provider;
        }

        private ICache<Guid, IPreviewCachedImage> InitMemoryCache()
        {
            ICacheValidator<Guid, IPreviewCachedImage> memoryValidator = new PreviewMemoryCacheValidator(this.iccService);
            // The memory tier is bounded by a number of items, not by bytes, and the capacity
            // setting depends on whether the process is 64-bit.
            int capacity = Environment.Is64BitProcess ? Settings.Default.CachePreviewItemsInMemory64 : Settings.Default.CachePreviewItemsInMemory32;
            ICacheMonitor<Guid, IPreviewCachedImage> memoryMonitor = new ItemsCountMonitor<Guid, IPreviewCachedImage>(capacity, 1);

            ICacheOptions<Guid, IPreviewCachedImage> options = new CacheOptions<Guid, IPreviewCachedImage>(memoryValidator, memoryMonitor);

            try
            {
                return new MemoryCache<Guid, IPreviewCachedImage>(options);
            }
            catch (Exception ex)
            {
                Log.Helper.Caching().Warn(ex, "Could not create memory cache");
                return null;
            }
        }

        private ICache<Guid, IPreviewCachedImage> InitPersistentCache(ICacheService cacheService)
        {
            // Preview files live under the cache root in Previews, with the index file
            // Previews.cache in the same folder.
            string cacheLocation = Path.Combine(cacheService.CacheLocationPath, "Previews");
            string indexFilePath = Path.Combine(cacheLocation, "Previews.cache");

            ICacheSerializer<Guid, IPreviewCachedImage> serializer = new PreviewCacheSerializer(cacheLocation);
            ICacheValidator<Guid, IPreviewCachedImage> persistentValidator = new PreviewPersistentCacheValidator();
            // The disk tier is bounded by the total of each item's CachedImageFileSize.
            ICacheMonitor<Guid, IPreviewCachedImage> monitor = new ItemsSizeMonitor<Guid, IPreviewCachedImage>(
                    cacheService.PersistentCacheSize,
                    cacheService.PersistentCachePageSize,
                    ComputePersistentCacheItemSize);

            IPersistentCacheOptions<Guid, IPreviewCachedImage> options = new PersistentCacheOptions<Guid, IPreviewCachedImage>(
                indexFilePath,
                serializer,
                persistentValidator,
                monitor);

            try
            {
                // The monitor is kept before the cache is constructed and cleared if construction
                // throws, so CurrentCacheSize reports 0 when there is no disk tier.
                this.diskSizeMonitor = monitor as ItemsSizeMonitor<Guid, IPreviewCachedImage>;
                return new PersistentCache<Guid, IPreviewCachedImage>(options);
            }
            catch (Exception ex)
            {
                Log.Helper.Caching().Warn(ex, "Could not create persistent cache");
                this.diskSizeMonitor = null;
                return null;
            }
        }

        private static ulong ComputePersistentCacheItemSize(ICacheItem<Guid, ICachedCorrectedImage> cacheItem)
        {
            return cacheItem.Value.CachedImageFileSize;
        }

        /// <summary>
        /// Called by the provider with the source size. It returns the engine's optimal scale for
        /// the edge limit dimensionThreshold, but never less than MaximumPreviewCacheScale (1).
        /// </summary>
        private uint ComputeThumbnailSize(Size size)
        {
            // we also set a min scale to stop cache from getting huge, and a max scale so we don't go upscaling for really high resolutions
            uint scale =
                Math.Max(EngineScalesHelper.Instance.GetOptimalBoundingScale(size, MinimumPreviewCacheScale, dimensionThreshold),
                    MaximumPreviewCacheScale);

            return scale;
        }

        #region Cache persistence

        /// <summary>
        /// Turns the pending preview into a CachedPreview and queues it. Nothing is queued if the
        /// source is a preset edition, if the source or image is null, or if the associated item's
        /// source is not an IDopFileSource. A warning is logged for a null associated item or null
        /// metadata. The pending preview is reset afterwards in every case, so it is queued at most
        /// once.
        /// </summary>
        private void SaveLastCachedItem()
        {
            lock (this.lastPreviewSavingLock)
            {
                if (this.lastPreview != null)
                {
                    var source = this.lastPreview.Item1;
                    var image = this.lastPreview.Item2;
                    var scale = this.lastPreview.Item3;
                    var settings = this.lastPreview.Item4;

                    if (source != null && !(source is IPresetEdition) && image != null)
                    {
                        var associatedItem = source.AssociatedItem;
                        if (associatedItem != null)
                        {
                            var dopSource = associatedItem.Source as IDopFileSource;
                            if (dopSource != null)
                            {
                                var metadata = dopSource.Metadata;
                                if (metadata != null)
                                {
                                    // A missing data size becomes 0. A missing modification date
                                    // falls back to the current time, and either way the ticks are
                                    // relabelled as UTC without conversion.
                                    ulong sourceSize = (ulong)(metadata.DataSize ?? 0);
                                    Guid sourceId = associatedItem.Guid;
                                    DateTime modificationDate = new DateTime((metadata.ModificationDate ?? DateTime.UtcNow).Ticks, DateTimeKind.Utc);
                                    ImageRotation rotation = ImageRotation.None;
                                    // Hash of the settings the preview was rendered with;
                                    // SetItemInCache passes it to IsValid to decide whether to
                                    // overwrite an existing entry.
                                    long settingsHash = CachedCorrectedImageBase.GetSettingsHash(settings, associatedItem, false);
                                    string cafId = dopSource.CafId;
                                    Size imageSize = new Size((int)image.Width, (int)image.Height);

                                    // Created with an empty path and zero memory and file sizes;
                                    // the image is attached through Bitmap on the next line.
                                    CachedPreview previewToCache = new CachedPreview(string.Empty, 0, 0, sourceSize, sourceId, modificationDate, settingsHash, rotation, cafId);
                                    previewToCache.Bitmap = image;
                                    previewToCache.Scale = scale;
                                    previewToCache.CachedImageSize = imageSize;
                                    previewToCache.IsIccApplied = false;
                                    previewToCache.CurrentIcc = DefaultIccProfile;

                                    // Keyed by the associated item's Guid; the cache write itself
                                    // happens later on the queue.
                                    this.cacheFeedQueue.AddWorkItem(new Tuple<Guid, CachedPreview>(associatedItem.Guid, previewToCache));
                                }
                                else
                                {
                                    Log.Helper.Caching().Warn("SaveLastCachedItem with the null file source or metadata.");
                                }
                            }
                        }
                        else
                        {
                            Log.Helper.Caching().Warn("SaveLastCachedItem with the null associated item.");
                        }
                    }
                }

                this.ResetLastPreview();
            }
        }

        private void RegisterEvents()
        {
            // The provider's two events feed and flush the pending preview, and deinitialization
            // lets EngineDeinitializing drop it and drain the queue.
            this.previewProvider.NewImageAvailable += this.OnNewImageAvailable;
            this.previewProvider.CustomizeContextChanged += this.OnCustomizeContextChanged;
            EngineInitializer.Instance.Deinitializing += this.EngineDeinitializing;
        }

        /// <summary>
        /// Drops the pending preview without saving it, unlike Dispose. It then unsubscribes,
        /// cancels queued work and blocks until the queue finishes. The lock is released before
        /// waiting.
        /// </summary>
        private void EngineDeinitializing()
        {
            lock (this.lastPreviewSavingLock)
            {
                this.ResetLastPreview();
            }

            this.UnregisterEvents();

            this.cacheFeedQueue.CancelAll();

            this.cacheFeedQueue.WaitForCompletion();
        }

        private void UnregisterEvents()
        {
            this.previewProvider.NewImageAvailable -= this.OnNewImageAvailable;
            this.previewProvider.CustomizeContextChanged -= this.OnCustomizeContextChanged;   
            EngineInitializer.Instance.Deinitializing -= this.EngineDeinitializing;
        }

        /// <summary>
        /// Each new image overwrites the pending one, so only the last image produced before a
        /// context change or Dispose reaches the cache. The region argument is not used.
        /// </summary>
        private void OnNewImageAvailable(ICustomizeContextSource item, IImage image, uint scale, Rectangle region, ICorrectionSettings sourceSettings)
        {
            lock (this.lastPreviewSavingLock)
            {
                this.lastPreview = new Tuple<ICustomizeContextSource, IImage, uint, ICorrectionSettings>(item, image, scale, sourceSettings);
                this.lastPreviewItem = item.AssociatedItem;
                this.lastPreviewItem.ItemDeleted += this.OnLastPreviewItemDeleted;
            }
        }

        /// <summary>
        /// Drops the pending preview when its item is deleted, so that item is not written to the
        /// cache.
        /// </summary>
        private void OnLastPreviewItemDeleted(IDopItem deleteditem)
        {
            lock (this.lastPreviewSavingLock)
            {
                this.ResetLastPreview();
            }
        }

        /// <summary>
        /// Every caller holds lastPreviewSavingLock. lastPreviewItem keeps its value, so the
        /// handler is unsubscribed again on a later reset.
        /// </summary>
        private void ResetLastPreview()
        {
            if (this.lastPreviewItem != null)
            {
                this.lastPreviewItem.ItemDeleted -= this.OnLastPreviewItemDeleted;
            }
            this.lastPreview = null;
        }

        private void OnCustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
        {
            // now that customize context changed, we're saving the last cached item
            this.SaveLastCachedItem();
        }

        #endregion

        #region Cache management

        /// <summary>
        /// Runs on the queue's thread, which may also build the cache through the Cache property.
        /// It writes only when no entry exists for the Guid, or when the existing entry fails
        /// IsValid against source size, modification date, settings hash and CafId. An unchanged
        /// preview is therefore not rewritten. The display ICC is applied after the item is stored.
        /// </summary>
        private void SetItemInCache(IWorkItem<Tuple<Guid, CachedPreview>> workItem)
        {
            IPreviewCachedImage currentItem;

            Guid guid = workItem.Item.Item1;
            CachedPreview cachedItem = workItem.Item.Item2;

            if (!this.TryGetItem(guid, out currentItem) || !currentItem.IsValid(cachedItem.SourceSize, cachedItem.SourceModificationDate, cachedItem.SettingsHash, cachedItem.CafId))
            {
                this.SetItem(guid, cachedItem);
                cachedItem.ApplyDisplayIcc();
            }
        }

        /// <summary>
        /// These members go through the Cache property, so the first call of any of them builds the
        /// tiers.
        /// </summary>
        public void SetItem(Guid key, IPreviewCachedImage value)
        {
            this.Cache.SetItem(key, value);
        }

        public bool TryGetItem(Guid key, out IPreviewCachedImage value)
        {
            return this.Cache.TryGetItem(key, out value);
        }

        public void RemoveItem(Guid key)
        {
            this.Cache.RemoveItem(key);
        }

        /// <summary>
        /// Reports only the disk tier's size. It is 0 when there is no disk tier or when the cache
        /// has not been built yet.
        /// </summary>
        public ulong CurrentCacheSize
        {
            get
            {
                if (this.diskSizeMonitor != null)
                {
                    return this.diskSizeMonitor.CurrentSize;
                }
                return 0UL;
            }
        }

        #endregion

        #region ICacheModule
        /// <summary>
        /// Builds the provider and subscribes to its events; the events are the only path by which
        /// previews reach SaveLastCachedItem.
        /// </summary>
        public void Initialize()
        {
            this.previewProvider = this.InitPreviewProvider();
            this.RegisterEvents();
        }

        /// <summary>
        /// Clears only a cache that has already been built, and drops the pending preview so it is
        /// not saved after the clear.
        /// </summary>
        public void Clear()
        {
            if (this.cache != null)
            {
                this.cache.Clear();
            }

            lock (this.lastPreviewSavingLock)
            {
                this.ResetLastPreview();
            }
        }
        #endregion
        #region Dispose pattern
        /// <summary>
        /// The pending preview is queued before the queue is cancelled and drained. The cache is
        /// disposed only after the queue has stopped.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;

                // saving previously cached item, if it has not been saved yet
                this.SaveLastCachedItem();

                // wait for the cache save
                this.cacheFeedQueue.CancelAll();
                this.cacheFeedQueue.WaitForCompletion();

                // The cache is null if it was never accessed, so there is nothing to dispose.
                if (this.cache != null)
                {
                    this.cache.Dispose();
                }

                this.UnregisterEvents();
            }
        }
        #endregion
    }
}
