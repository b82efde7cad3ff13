/*
 * Exported as the ThumbnailCache module, it stores CachedThumbnail items by Guid in two tiers. The
 * memory tier is bounded by the bytes of decoded bitmaps, and the disk tier, under a Thumbnails
 * folder, is bounded by file sizes. Both tiers are built in the constructor and combined into a
 * DualCache when both succeed; otherwise the one that succeeded is used alone with a warning.
 * Every cache call is forwarded to that single cache, and CurrentCacheSize reports only the disk
 * tier.
 */
namespace LandeZa.OpticsPro.Caching
{
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.Caching;
    using PelveNex.Caching.Interfaces;
    using PelveNex.Caching.Interfaces.CacheOptions;
    using PelveNex.Caching.Monitors;
    using PelveNex.Caching.Options;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.Logger.Extension;
    using System;
    using System.ComponentModel.Composition;
    using System.IO;

    [ExportModuleType("ThumbnailCache", typeof(ICacheModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ThumbnailCache : ICache<Guid, CachedThumbnail>, ICacheModule
    {
        /// <summary>
        /// Set once in the constructor; it stays null if both tiers failed to build.
        /// </summary>
        private readonly ICache<Guid, CachedThumbnail> cache;
        /// <summary>
        /// Disk tier monitor read by CurrentCacheSize; it is null when the persistent cache could
        /// not be built.
        /// </summary>
        private ItemsSizeMonitor<Guid, CachedThumbnail> diskSizeMonitor;
        private bool disposed;

        [ImportingConstructor]
        public ThumbnailCache(ICacheService cacheService, IIccHelperService iccService)
        {
            ICache<Guid, CachedThumbnail> memoryCache = this.InitMemoryCache(cacheService, iccService);
            ICache<Guid, CachedThumbnail> persistentCache = this.InitPersistentCache(cacheService);

            if (memoryCache != null && persistentCache != null)
            {
                this.cache = new DualCache<Guid, CachedThumbnail>(memoryCache, persistentCache);
            }
            else if (memoryCache != null)
            {
                this.cache = memoryCache;
                Log.Helper.Caching().Warn("Failed to initialize persistent cache, ThumbnailCache will use memory cache only");
            }
            else if (persistentCache != null)
            {
                this.cache = persistentCache;
                Log.Helper.Caching().Warn("Failed to initialize memory cache, ThumbnailCache will use persistent cache only");
            }
        }

        private ICache<Guid, CachedThumbnail> InitMemoryCache(ICacheService cacheService, IIccHelperService iccService)
        {
            // Adds a display-ICC check to the disk validator's checks, so memory items converted
            // for another display profile are rejected.
            ICacheValidator<Guid, CachedThumbnail> memoryValidator = new ThumbnailMemoryCacheValidator(iccService);
            // Each item counts its CachedImageMemorySize. For example, a 200x150 32-bit bitmap at
            // 96 dpi counts 200*150*4 = 120000 bytes.
            ICacheMonitor<Guid, CachedThumbnail> memoryMonitor = new ItemsSizeMonitor<Guid, CachedThumbnail>(
                cacheService.MemoryCacheSize,
                cacheService.MemoryCachePageSize,
                ComputeMemoryCacheItemSize);

            ICacheOptions<Guid, CachedThumbnail> options = new CacheOptions<Guid, CachedThumbnail>(memoryValidator, memoryMonitor);

            try
            {
                return new MemoryCache<Guid, CachedThumbnail>(options);
            }
            catch (Exception ex)
            {
                Log.Helper.Caching().Warn(ex, "Could not create memory cache");
                return null;
            }
        }

        private ICache<Guid, CachedThumbnail> InitPersistentCache(ICacheService cacheService)
        {
            // Thumbnail files live under the cache root in Thumbnails, with the index file
            // Thumbnails.cache in the same folder.
            string cacheLocation = Path.Combine(cacheService.CacheLocationPath, "Thumbnails");
            string indexFilePath = Path.Combine(cacheLocation, "Thumbnails.cache");

            ICacheSerializer<Guid, CachedThumbnail> serializer = new ThumbnailCacheSerializer(cacheLocation);
            ICacheValidator<Guid, CachedThumbnail> persistentValidator = new ThumbnailPersistentCacheValidator();
            ICacheMonitor<Guid, CachedThumbnail> monitor = new ItemsSizeMonitor<Guid, CachedThumbnail>(
                cacheService.PersistentCacheSize,
                cacheService.PersistentCachePageSize,
                ComputePersistentCacheItemSize);

            IPersistentCacheOptions<Guid, CachedThumbnail> options = new PersistentCacheOptions<Guid, CachedThumbnail>(
                indexFilePath,
                serializer,
                persistentValidator,
                monitor);

            try
            {
                // The monitor is kept before the cache is constructed and cleared if construction
                // throws, so CurrentCacheSize reports 0 without a disk tier.
                this.diskSizeMonitor = monitor as ItemsSizeMonitor<Guid, CachedThumbnail>;
                return new PersistentCache<Guid, CachedThumbnail>(options);
            }
            catch (Exception ex)
            {
                Log.Helper.Caching().Warn(ex, "Could not create persistent cache");
                this.diskSizeMonitor = null;
                return null;
            }
        }

        private static ulong ComputeMemoryCacheItemSize(ICacheItem<Guid, CachedThumbnail> cacheItem)
        {
            return cacheItem.Value.CachedImageMemorySize;
        }

        /// <summary>
        /// The disk tier charges each item its file size, not its decoded size.
        /// </summary>
        private static ulong ComputePersistentCacheItemSize(ICacheItem<Guid, CachedThumbnail> cacheItem)
        {
            return cacheItem.Value.CachedImageFileSize;
        }
        #region ICacheModule

        /// <summary>
        /// Forwarded unchanged to whichever cache the constructor chose.
        /// </summary>
        public void SetItem(Guid key, CachedThumbnail value)
        {
            this.cache.SetItem(key, value);
        }

        public bool TryGetItem(Guid key, out CachedThumbnail value)
        {
            return this.cache.TryGetItem(key, out value);
        }

        public void RemoveItem(Guid key)
        {
            this.cache.RemoveItem(key);
        }

        /// <summary>
        /// Reports only the disk tier, or 0 when the disk tier is absent.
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

        /// <summary>
        /// Nothing to do, because the constructor builds everything.
        /// </summary>
        public void Initialize()
        {
        }

        public void Clear()
        {
            this.cache.Clear();
        }

        /// <summary>
        /// Guarded by the disposed flag, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                this.disposed = true;
                cache.Dispose();
            }
        }
    }
}
