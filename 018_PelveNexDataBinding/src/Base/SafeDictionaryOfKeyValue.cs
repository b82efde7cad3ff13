using System.Collections.Generic;

namespace PelveNex.DataBinding.Base
{
    /// <summary>
    /// A SafeDictionary over a plain <see cref="Dictionary{TKey,TValue}"/>.
    /// </summary>
    public class SafeDictionary<TKey, TValue> : SafeDictionary<TKey, TValue, Dictionary<TKey, TValue>>
    {
        public SafeDictionary()
            : base(false)
        {
        }
    }
}
