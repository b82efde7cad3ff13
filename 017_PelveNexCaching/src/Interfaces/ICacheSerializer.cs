/*
 * Contract for persisting a cache: keys and values are written to and read from streams
 * separately. Value operations also receive the key, and a Version number is exposed. There are
 * also calls to delete one value and clean up against the remaining items.
 */
using System.Collections.Generic;
using System.IO;

namespace PelveNex.Caching.Interfaces
{
    public interface ICacheSerializer<TK, TV>
    {
        ushort Version { get; }

        void SerializeKey(TK key, Stream outStream);

        void SerializeValue(TK key, TV value, Stream outStream);

        TK DeserializeKey(Stream inStream);

        TV DeserializeValue(TK key, Stream inStream);

        void DeleteValue(TK key, ICacheItem<TK, TV> value);

        void CleanUp(IEnumerable<ICacheItem<TK, TV>> existingItems);
    }
}
