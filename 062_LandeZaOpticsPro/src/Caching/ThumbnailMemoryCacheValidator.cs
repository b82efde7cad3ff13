/*
 * Accepts a thumbnail for the memory tier only if it passes the persistent validator's checks. If
 * display ICC was applied to it, the profile used must also still equal the current display ICC,
 * so a thumbnail converted for another display is rejected.
 */
namespace LandeZa.OpticsPro.Caching
{
    using LandeZa.OpticsPro.Interfaces;
    using System;
    using PelveNex.Caching.Interfaces;
    using PelveNex.Caching.Validators;

    public class ThumbnailMemoryCacheValidator: ICacheValidator<Guid, CachedThumbnail>
    {
        #region Fields
        private readonly IIccHelperService iccService;
        private readonly ICacheValidator<Guid, CachedThumbnail> innerValidator;
        #endregion

        public ThumbnailMemoryCacheValidator(IIccHelperService iccService)
        {
            if (iccService == null) throw new NullReferenceException("iccService");

            this.iccService = iccService;
            this.innerValidator = new ThumbnailPersistentCacheValidator();
        }

        public bool ValidateItem(ICacheItem<Guid, CachedThumbnail> value)
        {
            if (!this.innerValidator.ValidateItem(value))
            {
                return false;
            }

            // An item without ICC applied passes whatever its recorded profile.
            if (value.Value.IsIccApplied && value.Value.CurrentIcc != this.iccService.CurrentDisplayIcc)
            {
                return false;
            }

            return true;
        }
    }

}
