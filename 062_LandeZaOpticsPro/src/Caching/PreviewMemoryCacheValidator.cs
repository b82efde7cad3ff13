namespace LandeZa.OpticsPro.Caching
{
    using System;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using PelveNex.Caching.Interfaces;

    /// <summary>
    /// As ThumbnailMemoryCacheValidator for previews: the disk checks, and a preview already
    /// converted to the display profile becomes stale when the display profile changes.
    /// </summary>
    public class PreviewMemoryCacheValidator : ICacheValidator<Guid, IPreviewCachedImage>
    {
        private readonly IIccHelperService iccService;
        private readonly ICacheValidator<Guid, IPreviewCachedImage> innerValidator;

        public PreviewMemoryCacheValidator(IIccHelperService iccService)
        {
            if (iccService == null) throw new ArgumentNullException("iccService");

            this.iccService = iccService;
            this.innerValidator = new PreviewPersistentCacheValidator();
        }

        public bool ValidateItem(ICacheItem<Guid, IPreviewCachedImage> value)
        {
            if (!this.innerValidator.ValidateItem(value))
            {
                return false;
            }

            return !value.Value.IsIccApplied || value.Value.CurrentIcc == this.iccService.CurrentDisplayIcc;
        }
    }
}
