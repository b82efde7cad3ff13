using System;

namespace LandeZa.OpticsPro.Caching
{
    using LandeZa.OpticsPro.Interfaces.Cache;
    using PelveNex.Caching.Interfaces;

    public class PreviewPersistentCacheValidator : CorrectedImageCacheValidator<IPreviewCachedImage>
    {
        /// <summary>
        /// An entry is valid only if it still has either a preview in memory or a path to one on
        /// disk.
        /// </summary>
        protected override bool DoValidateItem(ICacheItem<Guid, IPreviewCachedImage> value)
        {
            return value.Value.Bitmap != null || !string.IsNullOrEmpty(value.Value.Path);
        }
    }
}
