/*
 * Checks two caches. In a two-level cache over two memory caches, a write reaches both levels, a
 * read that misses level 1 is answered from level 2 and copied back into level 1, and a removal
 * also clears level 2. In a memory cache with a count monitor, the oldest items are evicted in
 * whole pages once the item limit is passed.
 */
using PelveNex.Caching;
using PelveNex.Caching.Monitors;
using PelveNex.Caching.Options;
using PelveNex.Caching.Validators;
using Xunit;

namespace PelveNex.Caching.Tests
{
    public class DualCacheTests
    {
        [Fact]
        public void Level2HitIsCopiedIntoLevel1()
        {
            var level1 = new MemoryCache<int, string>(new DefaultCacheOptions<int, string>());
            var level2 = new MemoryCache<int, string>(new DefaultCacheOptions<int, string>());
            using (var cache = new DualCache<int, string>(level1, level2))
            {
                cache.SetItem(1, "one");
                // Dropping the item from level 1 alone forces the next read to go to level 2.
                level1.RemoveItem(1);

                string value;
                Assert.True(cache.TryGetItem(1, out value));
                Assert.Equal("one", value);
                Assert.True(level1.TryGetItem(1, out value));

                cache.RemoveItem(1);
                Assert.False(level2.TryGetItem(1, out value));
            }
        }

        [Fact]
        public void CountMonitorEvictsWholePagesOfOldestItems()
        {
            // maxItems 3, pageSize 2: the 4th item gives ((4 - 3) / 2 + 1) * 2 = 2 removals.
            var options = new CacheOptions<int, string>(new DefaultValidator<int, string>(), new ItemsCountMonitor<int, string>(3, 2));
            using (var cache = new MemoryCache<int, string>(options))
            {
                for (int i = 1; i <= 4; i++)
                {
                    cache.SetItem(i, i.ToString());
                    // The pause gives each item a later time than the one before it, so items 1
                    // and 2 are the two oldest with no ties.
                    System.Threading.Thread.Sleep(2);
                }

                string value;
                Assert.False(cache.TryGetItem(1, out value));
                Assert.False(cache.TryGetItem(2, out value));
                Assert.True(cache.TryGetItem(3, out value));
                Assert.True(cache.TryGetItem(4, out value));
                Assert.Equal(2, ((ItemsCountMonitor<int, string>)options.CacheMonitor).NumberOfItems);
            }
        }
    }
}
