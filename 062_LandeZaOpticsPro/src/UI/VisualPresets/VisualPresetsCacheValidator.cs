/*
 * Accepts a cache entry only if its bitmap is non-null; VisualPresetsCache supplies it through its
 * cache options.
 */
using PelveNex.Caching.Interfaces;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    class VisualPresetsCacheValidator : ICacheValidator<string, ICachedVisualPresetBitmap>
    {
        public bool ValidateItem(ICacheItem<string, ICachedVisualPresetBitmap> value)
        {
            return value.Value != null;
        }
    }
}
