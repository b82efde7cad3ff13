namespace LandeZa.OpticsPro.Interfaces.Cache
{
    using System;
    using PelveNex.Caching.Interfaces;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Shared cache of the corrected previews of the images, by item id; the quick preview shows a
    /// cached preview while the full rendering runs.
    /// </summary>
    [ExportModuleType]
    public interface ICorrectedPreviewCache : ICache<Guid, IPreviewCachedImage>, ISharedModule
    {
        /// <summary>
        /// Gets the current size in bytes of the previews kept on disk.
        /// </summary>
        ulong CurrentCacheSize { get; }

        /// <summary>
        /// Call this before the cache is used.
        /// </summary>
        void Initialize();
    }
}
