using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.Caching;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// The cache settings (folder and size, kept in the program's settings) and the two caches
    /// under that folder: the thumbnails (Thumbnails) and the corrected previews (Previews). The
    /// caches read the settings when they are built, so a new folder or size applies from the
    /// next start; clearing empties both at once.
    /// </summary>
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CacheService : ICacheService
    {
        private const ulong MegaByte = 1048576UL;

        private readonly IApplicationPaths applicationPaths;
        // Lazy: the caches import this service to read their sizes.
        private readonly Lazy<ThumbnailCache> thumbnailCache;
        private readonly Lazy<ICorrectedPreviewCache> previewCache;

        [ImportingConstructor]
        public CacheService(
            [NotNull] IApplicationPaths applicationPaths,
            [Import("ThumbnailCache", typeof(ICacheModule)), NotNull] Lazy<ThumbnailCache> thumbnailCache,
            [NotNull] Lazy<ICorrectedPreviewCache> previewCache)
        {
            this.applicationPaths = applicationPaths;
            this.thumbnailCache = thumbnailCache;
            this.previewCache = previewCache;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The folder the user chose, else "Cache" in the program's local data folder.
        /// </summary>
        public string CacheLocationPath
        {
            get
            {
                var path = Settings.Default.CacheLocationPath;
                return string.IsNullOrEmpty(path) ? Path.Combine(this.applicationPaths.LocalApplicationDataPathDop, "Cache") : path;
            }
            set
            {
                if (value == this.CacheLocationPath)
                {
                    return;
                }

                Settings.Default.CacheLocationPath = value;
                this.RaisePropertyChanged(nameof(CacheLocationPath));
            }
        }

        /// <summary>
        /// What the two caches hold on disk now.
        /// </summary>
        public ulong CurrentCacheSize
        {
            get { return this.thumbnailCache.Value.CurrentCacheSize + this.previewCache.Value.CurrentCacheSize; }
        }

        /// <summary>
        /// Kept between CacheMinSize and CacheMaxSize: a value out of range is set to the nearest
        /// bound.
        /// </summary>
        public ulong CacheSize
        {
            get { return Settings.Default.CacheSize; }
            set
            {
                var size = Math.Min(Math.Max(value, this.CacheMinSize), this.CacheMaxSize);
                if (size == Settings.Default.CacheSize)
                {
                    return;
                }

                Settings.Default.CacheSize = size;
                this.RaisePropertyChanged(nameof(CacheSize));
            }
        }

        public ulong CacheMinSize
        {
            get { return 256UL * MegaByte; }
        }

        public ulong CacheMaxSize
        {
            get { return 32768UL * MegaByte; }
        }

        public ulong CacheDefaultSize
        {
            get { return 1024UL * MegaByte; }
        }

        /// <summary>
        /// The limit of each of the two caches on disk (thumbnails, previews): half the cache size,
        /// so both together stay within it.
        /// </summary>
        public ulong PersistentCacheSize
        {
            get { return this.CacheSize / 2; }
        }

        /// <summary>
        /// A full cache frees a twentieth of its size at a time.
        /// </summary>
        public ulong PersistentCachePageSize
        {
            get { return this.PersistentCacheSize / 20; }
        }

        /// <summary>
        /// The thumbnails' bitmaps kept in memory; less in a 32-bit process.
        /// </summary>
        public ulong MemoryCacheSize
        {
            get { return (Environment.Is64BitProcess ? 512UL : 128UL) * MegaByte; }
        }

        public ulong MemoryCachePageSize
        {
            get { return this.MemoryCacheSize / 20; }
        }

        public void Clear()
        {
            this.thumbnailCache.Value.Clear();
            this.previewCache.Value.Clear();
            this.RaisePropertyChanged(nameof(CurrentCacheSize));
        }

        public void SaveSettings()
        {
            Settings.Default.Save();
        }

        /// <summary>
        /// The caches are built when first used; nothing to start or stop here.
        /// </summary>
        public void InitService()
        {
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        private void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
