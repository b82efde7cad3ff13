/*
 * Treats a cached thumbnail as valid only when it holds an in-memory bitmap or a non-empty file
 * path; an item with neither is rejected.
 */
using System;

namespace LandeZa.OpticsPro.Caching
{
    using PelveNex.Caching.Interfaces;

    public class ThumbnailPersistentCacheValidator : CorrectedImageCacheValidator<CachedThumbnail>
    {
        #region Methods

        protected override bool DoValidateItem(ICacheItem<Guid, CachedThumbnail> value)
        {
            if (value.Value.Bitmap == null && string.IsNullOrEmpty(value.Value.Path))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
