/*
 * Cache persisted to a file through a BPlusTree that maps each key to its full cache item. Before
 * opening the tree, the constructor checks the file and tries to recover or delete it if it cannot
 * be opened. Each storage call goes through ExecuteCatchException, which logs file-access
 * exceptions and reports failure instead of throwing. Keys and items are written by nested
 * serializers that prefix every record with the serializer's version and delegate the payload to
 * the ICacheSerializer from the options. The options' serializer also receives DeleteValue and
 * CleanUp calls, so it can manage whatever it keeps beside the tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using CSharpTest.Net.Collections;
using CSharpTest.Net.Serialization;
using PelveNex.Caching.Interfaces;
using PelveNex.Caching.Interfaces.CacheOptions;
using PelveNex.Logger.Extension;

namespace PelveNex.Caching
{
    public class PersistentCache<TK, TV> : BaseCache<TK, TV, IPersistentCacheOptions<TK, TV>>
    {
        private readonly BPlusTree<TK, ICacheItem<TK, TV>> tree;

        public PersistentCache(IPersistentCacheOptions<TK, TV> cacheOptions) : base(cacheOptions)
        {
            // Repeated here because the options interface, unlike the option classes, does not
            // enforce a non-empty path.
            if (string.IsNullOrEmpty(cacheOptions.CacheFile)) throw new ArgumentException("CacheFile is null or empty");
            var pathDir = Path.GetDirectoryName(cacheOptions.CacheFile);
            // A bare file name such as "cache.db" has no directory part, so nothing is created.
            if (!string.IsNullOrEmpty(pathDir))
            {
                Directory.CreateDirectory(pathDir);
            }

            var keySerializer = new KeySerializer(cacheOptions.CacheSerializer);
            // CacheItem.Deserialize is passed so that reloaded items keep their stored creation
            // and access times.
            var valueSerializer = new ValueSerializer(cacheOptions.CacheSerializer, CacheItem<TK, TV>.Deserialize);

            var optionsIParser = new BPlusTree<TK, ICacheItem<TK, TV>>.Options(keySerializer, valueSerializer);
            {
                optionsIParser.FileName = cacheOptions.CacheFile;
                optionsIParser.CreateFile = CreatePolicy.IfNeeded;
                // Turns off the tree's own node cache; CreatePolicy.IfNeeded makes the file when
                // it does not exist yet.
                optionsIParser.CachePolicy = CachePolicy.None;
            }

            // Must run before the real tree opens the file, because it may recover or delete that
            // file.
            ValidateCacheIntegrity(optionsIParser);

            tree = new BPlusTree<TK, ICacheItem<TK, TV>>(optionsIParser);

            // Runs after the tree exists, so the monitor's Init sees the items loaded from the
            // file.
            CacheInitialized();
        }

        public override void Dispose()
        {
            // The base is disposed first, which unhooks the monitor before the tree is closed.
            base.Dispose();
            ExecuteCatchException(() =>tree.Dispose());
        }

        #region override

        internal override bool TryGetCacheItem(TK key, out ICacheItem<TK, TV> cacheItem)
        {
            Tuple<bool, ICacheItem<TK, TV>> result;
            // A lambda cannot assign the method's out parameter, so the found flag and the item
            // travel back in a tuple.
            if (ExecuteCatchException(() =>
                {
                    ICacheItem<TK, TV> cItem;
                    return new Tuple<bool, ICacheItem<TK, TV>>(tree.TryGetValue(key, out cItem), cItem);
                }, out result))
            {
                // result can't be null
                cacheItem = result.Item2;
                return result.Item1;
            }

            // Any logged file-access failure is reported as a miss.
            cacheItem = null;
            return false;
        }

        internal override void SetCacheItem(TK key, ICacheItem<TK, TV> cacheItem)
        {
            // A failed write is logged and not rethrown.
            ExecuteCatchException(() => tree.AddOrUpdate(key, cacheItem));
        }

        internal override bool RemoveCacheItem(TK key, ICacheItem<TK, TV> cacheItem)
        {
            bool result = false;
            ExecuteCatchException(() => tree.Remove(key), out result);
            // The serializer is told to delete the value only when the tree actually removed the
            // key.
            if (result)
            {
                CacheOptions.CacheSerializer.DeleteValue(key, cacheItem);
            }

            return result;
        }

        internal override void ClearCache()
        {
            // Removes items one at a time so the serializer gets a DeleteValue call for each
            // before the tree is cleared and CleanUp runs.
            foreach (var item in this)
            {
                RemoveCacheItem(item.Key, item);
            }
            ExecuteCatchException(() => tree.Clear());
            CacheOptions.CacheSerializer.CleanUp(this);
        }

        internal override IEnumerable<ICacheItem<TK, TV>> GetCacheItems()
        {
            IEnumerable<ICacheItem<TK, TV>> result;
            // On a logged failure an empty sequence is returned, so callers can always enumerate
            // the result.
            if (ExecuteCatchException(() => tree.Values, out result))
            {
                return result;
            }

            // Results can't be null
            return Enumerable.Empty<ICacheItem<TK, TV>>();
        }

        #endregion

        /// <summary>
        /// Opening a throwaway tree checks that the file is readable. If opening throws,
        /// RecoverFile is tried; a positive count of recovered records keeps the file, removes the
        /// ".deleted" file and lets the serializer clean up against the surviving values. A
        /// recovery that finds nothing or throws deletes the cache file and calls CleanUp with no
        /// items, so the main tree starts empty.
        /// </summary>
        private void ValidateCacheIntegrity(BPlusTree<TK, ICacheItem<TK, TV>>.Options options)
        {
            var openFailed = false;
            var validationFailed = false;
            try
            {
                using (var temp = new BPlusTree<TK, ICacheItem<TK, TV>>(options))
                    temp.EnableCount();
            }
            catch
            {
                openFailed = true;
            }
            if (openFailed)
            {
                try
                {
                    if (BPlusTree<TK, ICacheItem<TK, TV>>.RecoverFile(options) > 0)
                    {
                        File.Delete(options.FileName + ".deleted");
                        using (var temp = new BPlusTree<TK, ICacheItem<TK, TV>>(options))
                            CacheOptions.CacheSerializer.CleanUp(temp.Values);
                    }
                    else
                    {
                        validationFailed = true;
                    }
                }
                catch
                {
                    validationFailed = true;
                }
            }

            if (validationFailed)
            {
                File.Delete(options.FileName);
                CacheOptions.CacheSerializer.CleanUp(Enumerable.Empty<ICacheItem<TK, TV>>());
            }
        }

        #region Exceptions

        /// <summary>
        /// Adapts an action to the value-returning overload; the true it returns only marks
        /// success.
        /// </summary>
        private bool ExecuteCatchException(Action command)
        {
            bool result;
            return ExecuteCatchException(() =>
            {
                command();
                return true;
            }, out result);
        }

        /// <summary>
        /// Only IOException, ObjectDisposedException, UnauthorizedAccessException and
        /// InvalidDataException are caught and logged. Any other exception, including the
        /// SerializationException raised on a version mismatch, propagates to the caller.
        /// </summary>
        private bool ExecuteCatchException<T>(Func<T> command, out T value)
        {
            try
            {
                value = command();
                return true;
            }
            catch (IOException ex)
            {
                Log.Helper.Caching().Error(ex, "Unable to access database file");
            }
            catch (ObjectDisposedException ex)
            {
                Log.Helper.Caching().Error(ex, "Unable to access database file");
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Helper.Caching().Error(ex, "Unable to access database file");
            }
            catch (InvalidDataException ex)
            {
                Log.Helper.Caching().Error(ex, "Unable to access database file");
            }
            value = default(T);
            return false;
        }

        #endregion

        #region SerializerClass

        /// <summary>
        /// Every key and value record starts with a UInt16 version taken from the cache serializer.
        /// ReadFrom refuses any record whose prefix differs, so changing that version makes earlier
        /// files unreadable.
        /// </summary>
        private abstract class BaseSerializer<T> : ISerializer<T>
        {
            protected BaseSerializer(ICacheSerializer<TK, TV> cacheSerializer)
            {
                CacheSerializer = cacheSerializer;
            }

            protected ICacheSerializer<TK, TV> CacheSerializer { get; private set; }

            abstract protected void Serialize(T value, Stream stream);

            abstract protected T Deserialize(Stream stream);

            public void WriteTo(T value, Stream stream)
            {
                PrimitiveSerializer.UInt16.WriteTo(CacheSerializer.Version, stream);
                Serialize(value, stream);
            }

            public T ReadFrom(Stream stream)
            {
                ushort version = PrimitiveSerializer.UInt16.ReadFrom(stream);
                if (CacheSerializer.Version != version) throw new SerializationException(string.Format
                    ("Serialize data version mismatch ({0} expected but {1} found)", CacheSerializer.Version, version));

                return Deserialize(stream);
            }
        }

        private class KeySerializer : BaseSerializer<TK>
        {
            public KeySerializer(ICacheSerializer<TK, TV> cacheSerializer) : base(cacheSerializer)
            {}

            protected override void Serialize(TK value, Stream stream)
            {
                CacheSerializer.SerializeKey(value, stream);
            }

            protected override TK Deserialize(Stream stream)
            {
                return CacheSerializer.DeserializeKey(stream);
            }
        }

        /// <summary>
        /// Record layout is key, creation time, last access time, value. Deserialize reads the
        /// fields in the same order. The key is stored again inside the value so DeserializeValue
        /// can be given it.
        /// </summary>
        private class ValueSerializer : BaseSerializer<ICacheItem<TK,TV>>
        {
            public ValueSerializer(ICacheSerializer<TK, TV> cacheSerializer, DeserializeCacheItemHandler cacheItemDeserializer) : base(cacheSerializer)
            {
                this.cacheItemDeserializer = cacheItemDeserializer;
            }

            public delegate ICacheItem<TK, TV> DeserializeCacheItemHandler(TK key, TV value, DateTime creationDate, DateTime lastAccessDate);

            private readonly DeserializeCacheItemHandler cacheItemDeserializer;

            protected override void Serialize(ICacheItem<TK, TV> value, Stream stream)
            {
                CacheSerializer.SerializeKey(value.Key, stream);
                PrimitiveSerializer.DateTime.WriteTo(value.CreationTime, stream);
                PrimitiveSerializer.DateTime.WriteTo(value.LastAccessTime, stream);
                CacheSerializer.SerializeValue(value.Key, value.Value, stream);
            }

            protected override ICacheItem<TK, TV> Deserialize(Stream stream)
            {
                TK key = CacheSerializer.DeserializeKey(stream);
                DateTime creationDate = PrimitiveSerializer.DateTime.ReadFrom(stream);
                DateTime lastAccessDate = PrimitiveSerializer.DateTime.ReadFrom(stream);
                TV value = CacheSerializer.DeserializeValue(key, stream);

                return cacheItemDeserializer(key, value, creationDate, lastAccessDate);
            }
        }


        #endregion
    }
}
