/*
 * Validator that accepts every item, so a hit is never evicted as invalid.
 */
using PelveNex.Caching.Interfaces;

namespace PelveNex.Caching.Validators
{
    public class DefaultValidator<TK, TV> : ICacheValidator<TK, TV>
    {
        public bool ValidateItem(ICacheItem<TK, TV> value)
        {
            return true;
        }
    }
}
