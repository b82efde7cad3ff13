/*
 * Keeps preset thumbnail bitmaps in one shared in-memory cache, keyed by the source GUID plus the
 * preset's unique name. A count-based monitor, sized from the VisualPresetCacheSize setting with
 * PageSize 10, bounds the cache. The validator rejects entries holding a null bitmap. Each keyed
 * operation ignores a null preset.
 */
using PelveNex.Caching.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Properties;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VisualPresetsCache : IVisualPresetsCache
    {
        #region Constants

        private const int PageSize = 10;

        #endregion

        #region Fields

        private readonly ICache<string, ICachedVisualPresetBitmap> cache;

        #endregion

        #region Constructor

        public VisualPresetsCache()
        {
            var validator = new VisualPresetsCacheValidator();
            var monitor = new PelveNex.Caching.Monitors.ItemsCountMonitor<string, ICachedVisualPresetBitmap>(Settings.Default.VisualPresetCacheSize, VisualPresetsCache.PageSize);
            var options = new PelveNex.Caching.Options.CacheOptions<string, ICachedVisualPresetBitmap>(validator, monitor);

            cache = new PelveNex.Caching.MemoryCache<string, ICachedVisualPresetBitmap>(options);
        }

        public void Dispose()
        {
            cache.Dispose();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The out value starts as null, so a null preset returns false with a null value.
        /// </summary>
        public bool TryGetItem(IVisualPreset visualPreset, out ICachedVisualPresetBitmap value)
        {
            value = null;

            if (visualPreset != null && cache.TryGetItem(GetCacheKey(visualPreset), out value))
            {
                return true;
            }

            return false;
        }

        public void SetItem(IVisualPreset visualPreset, ICachedVisualPresetBitmap value)
        {
            if (visualPreset != null)
            {
                cache.SetItem(GetCacheKey(visualPreset), value);
            }
        }

        public void RemoveItem(IVisualPreset visualPreset)
        {
            if (visualPreset != null)
            {
                cache.RemoveItem(GetCacheKey(visualPreset));
            }
        }

        public void Clear()
        {
            cache.Clear();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Combines source and preset so the same preset on two sources gets distinct entries, e.g.
        /// GUID g and name "Warm" give "g-Warm".
        /// </summary>
        private string GetCacheKey(IVisualPreset visualPreset) 
        {
            return string.Format("{0}-{1}", visualPreset.DopSource.Guid, visualPreset.Preset.UniqueName);
        }

        #endregion
    }
}
