/*
 * Tests a file-backed cache of int keys and string values. Entries survive closing and reopening,
 * and the size monitor is seeded from what the file already holds and then evicts least recently
 * used items in pages. A file written under another serializer version is dropped on open, and
 * Clear removes every value. The recording serializer writes keys as four bytes and values as
 * length-prefixed strings, and it records the keys passed to DeleteValue and the calls to CleanUp,
 * which is how the tests see what the cache removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelveNex.Caching;
using PelveNex.Caching.Interfaces;
using PelveNex.Caching.Monitors;
using PelveNex.Caching.Options;
using PelveNex.Caching.Validators;
using Xunit;

namespace PelveNex.Caching.Tests
{
    public class PersistentCacheTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a fresh folder, and xUnit calls Dispose after each test, which
        /// deletes the folder with everything the cache wrote.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "caching-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        /// <summary>
        /// The tests never create the sub folder themselves, so opening a cache here also covers a
        /// file whose directory does not exist yet.
        /// </summary>
        private string CacheFile => Path.Combine(folder, "sub", "cache.db");

        private PersistentCache<int, string> Open(StringSerializer serializer, ICacheMonitor<int, string> monitor)
        {
            return new PersistentCache<int, string>(new PersistentCacheOptions<int, string>(
                CacheFile, serializer, new DefaultValidator<int, string>(), monitor));
        }

        /// <summary>
        /// An item is measured by the length of its string value, so each ten-character value
        /// counts 10 against maxSize.
        /// </summary>
        private static ItemsSizeMonitor<int, string> SizeMonitor(ulong maxSize, ulong pageSize)
        {
            return new ItemsSizeMonitor<int, string>(maxSize, pageSize, item => (ulong)item.Value.Length);
        }

        [Fact]
        public void StoresFindsAfterReopenAndEvictsLeastRecentlyUsed()
        {
            var serializer = new StringSerializer(1);
            // Three values of 10 fill the limit of 30 exactly, so nothing is evicted yet, as the
            // seeded size of 30 after reopening confirms.
            using (var cache = Open(serializer, SizeMonitor(30, 10)))
            {
                cache.SetItem(1, "aaaaaaaaaa");
                cache.SetItem(2, "bbbbbbbbbb");
                cache.SetItem(3, "cccccccccc");
                string value;
                Assert.True(cache.TryGetItem(2, out value));
                Assert.Equal("bbbbbbbbbb", value);
            }

            // The monitor is seeded from the entries already in the file.
            var monitor = SizeMonitor(30, 10);
            using (var cache = Open(serializer, monitor))
            {
                Assert.Equal(30UL, monitor.CurrentSize);
                string value;
                Assert.True(cache.TryGetItem(3, out value));
                Assert.Equal("cccccccccc", value);

                // 40 > 30: (40 - 30) / 10 + 1 = 2 pages (20) are due, and the item that crosses 20
                // is taken too, oldest first. Reads are not written back, so item 3 counts as old.
                cache.SetItem(4, "dddddddddd");
                Assert.False(cache.TryGetItem(1, out value));
                Assert.False(cache.TryGetItem(3, out value));
                Assert.True(cache.TryGetItem(4, out value));
                Assert.Equal(new[] { 1, 2, 3 }, serializer.DeletedKeys.OrderBy(k => k));
                Assert.Equal(10UL, monitor.CurrentSize);
            }
        }

        [Fact]
        public void FileWrittenWithAnotherSerializerVersionIsDropped()
        {
            // The file is written with serializer version 1, and the second open uses version 2 on
            // the same path.
            using (var cache = Open(new StringSerializer(1), new DefaultMonitor<int, string>()))
            {
                cache.SetItem(1, "old format");
            }

            var serializer = new StringSerializer(2);
            using (var cache = Open(serializer, new DefaultMonitor<int, string>()))
            {
                string value;
                Assert.False(cache.TryGetItem(1, out value));
                Assert.Empty(cache);
                // The version mismatch makes the cache discard the old entries and call CleanUp
                // once, after which new items are stored and found as usual.
                Assert.Equal(1, serializer.CleanUpCalls);
                cache.SetItem(1, "new format");
                Assert.True(cache.TryGetItem(1, out value));
            }
        }

        [Fact]
        public void ClearDeletesEveryValueAndEmptiesTheFile()
        {
            var serializer = new StringSerializer(1);
            using (var cache = Open(serializer, new DefaultMonitor<int, string>()))
            {
                cache.SetItem(1, "a");
                cache.SetItem(2, "b");
                // Clear hands each stored key to DeleteValue and calls CleanUp once, and reopening
                // the same file shows that it holds no entries.
                cache.Clear();
                Assert.Equal(new[] { 1, 2 }, serializer.DeletedKeys.OrderBy(k => k));
                Assert.Equal(1, serializer.CleanUpCalls);
            }

            using (var cache = Open(serializer, new DefaultMonitor<int, string>()))
            {
                Assert.Empty(cache);
            }
        }

        /// <summary>
        /// Test serializer: int keys and string values, records deletions and clean-ups.
        /// </summary>
        private class StringSerializer : ICacheSerializer<int, string>
        {
            public StringSerializer(ushort version)
            {
                Version = version;
            }

            public ushort Version { get; }

            public List<int> DeletedKeys { get; } = new List<int>();

            public int CleanUpCalls { get; private set; }

            /// <summary>
            /// A key is always four bytes in the machine's byte order, and DeserializeKey reads it
            /// back the same way.
            /// </summary>
            public void SerializeKey(int key, Stream outStream)
            {
                outStream.Write(BitConverter.GetBytes(key), 0, 4);
            }

            public void SerializeValue(int key, string value, Stream outStream)
            {
                // BinaryWriter writes a length prefix before the string's bytes, which ReadString
                // relies on. The writer is left undisposed because disposing it would close the
                // stream the cache passed in.
                new BinaryWriter(outStream).Write(value);
            }

            public int DeserializeKey(Stream inStream)
            {
                var bytes = new byte[4];
                inStream.Read(bytes, 0, 4);
                return BitConverter.ToInt32(bytes, 0);
            }

            public string DeserializeValue(int key, Stream inStream)
            {
                return new BinaryReader(inStream).ReadString();
            }

            public void DeleteValue(int key, ICacheItem<int, string> value)
            {
                DeletedKeys.Add(key);
            }

            /// <summary>
            /// This only counts the call; the tests check that the cache calls it once when
            /// dropping or clearing a file.
            /// </summary>
            public void CleanUp(IEnumerable<ICacheItem<int, string>> existingItems)
            {
                CleanUpCalls++;
            }
        }
    }
}
