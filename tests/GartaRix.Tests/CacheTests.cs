using System;
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.Caching;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Services;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation;
using Moq;
using PelveNex.Extensibility;
using ProgramTestSupport;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>The preview cache (062 in the program, which renders through the preview service): a mock.</summary>
    public class TestPreviewCacheExport
    {
        public static readonly Mock<ICorrectedPreviewCache> PreviewCache = new Mock<ICorrectedPreviewCache>();

        [Export(typeof(ICorrectedPreviewCache))]
        public ICorrectedPreviewCache Cache => PreviewCache.Object;
    }

    /// <summary>The thumbnail cache, as the thumbnail builder imports it.</summary>
    public class ThumbnailCacheImport
    {
        [Import("ThumbnailCache", typeof(ICacheModule))]
        public ThumbnailCache Cache { get; set; }
    }

    /// <summary>The caches and their settings (job D5), as the preferences' cache page uses them.</summary>
    public class CacheTests
    {
        private static readonly Lazy<IServiceLocator> Locator = new Lazy<IServiceLocator>(() =>
        {
            var locator = TestProgram.Locator;
            foreach (var type in new[] { typeof(CacheService), typeof(ThumbnailCache), typeof(IccHelper), typeof(TestPreviewCacheExport) })
            {
                Assert.True(ServiceLocatorInitializer.Registry.RegisterType(type));
            }
            return locator;
        });

        [Fact]
        public void ClearingFromThePreferencesEmptiesTheThumbnailAndPreviewCaches()
        {
            var service = Locator.Value.GetService<ICacheService>();
            var thumbnails = new ThumbnailCacheImport();
            Locator.Value.InjectExtensions(thumbnails);

            // The caches live in the program's local data folder unless the user chose another.
            Assert.Equal(Path.Combine(TestApplicationPaths.Root, "Cache"), service.CacheLocationPath);

            var id = Guid.NewGuid();
            thumbnails.Cache.SetItem(id, new CachedThumbnail(Path.Combine(service.CacheLocationPath, "Thumbnails", id + ".jpg"), 0, 5000, 1, id, DateTime.Now, 0, default(ImageRotation), null));
            var viewModel = new CacheServiceViewModel(service);
            Assert.Equal(5000UL, viewModel.CurrentCacheSize);

            viewModel.ClearCommand.Execute(null);

            Assert.Equal(0UL, viewModel.CurrentCacheSize);
            Assert.False(thumbnails.Cache.TryGetItem(id, out _));
            TestPreviewCacheExport.PreviewCache.Verify(c => c.Clear());

            // A size out of range is kept within the bounds (e.g. the 8.0 upgrade's 0 MB).
            var saved = service.CacheSize;
            try
            {
                service.CacheSize = 0;
                Assert.Equal(service.CacheMinSize, service.CacheSize);
                viewModel.CacheSize = int.MaxValue;
                Assert.Equal(service.CacheMaxSize, service.CacheSize);
            }
            finally
            {
                service.CacheSize = saved;
            }
        }
    }
}
