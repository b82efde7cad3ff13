namespace LandeZa.OpticsPro.Caching
{
    using System;
    using LandeZa.OpticsPro.Interfaces.Cache;
    using PelveNex.Caching.Interfaces;

    /// <summary>
    /// Validator of the persistent caches of corrected images: an empty entry is never valid, and
    /// the derived class decides for the others.
    /// </summary>
    public abstract class CorrectedImageCacheValidator<T> : ICacheValidator<Guid, T>
        where T : ICachedCorrectedImage
    {
        public bool ValidateItem(ICacheItem<Guid, T> value)
        {
            if (value == null || value.Value == null)
            {
                return false;
            }

            return this.DoValidateItem(value);
        }

        protected abstract bool DoValidateItem(ICacheItem<Guid, T> value);
    }
}
