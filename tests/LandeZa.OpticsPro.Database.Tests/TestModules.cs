using System;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using CatalogueTestSupport;

namespace LandeZa.OpticsPro.Database.Tests
{
    /// <summary>Starts the service locator once with the services the catalogue entities ask for.</summary>
    public static class Program
    {
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            // As the program starts: the correction settings service (082) and the correction
            // settings (074), found by MEF, and the program's own services.
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(CorrectionSettings).Assembly);
            foreach (var type in new[] { typeof(TestSidecarService), typeof(TestThumbnailService), typeof(TestImageMemoryTable) })
            {
                if (!ServiceLocatorInitializer.Registry.RegisterType(type))
                {
                    throw new InvalidOperationException("Can't register " + type);
                }
            }

            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
        });

        public static IServiceLocator Locator { get { return locator.Value; } }
    }

    /// <summary>The memory table the metadata entities ask for: every image can be shown.</summary>
    public class TestImageMemoryTable : IImageMemoryTable
    {
        public bool CanDisplayImage(long imageDimensions, bool isRaw, LandeZa.OpticsPro.Interfaces.Metadata.PixelFormat pixelFormat) { return true; }
        public uint GetMinimumMemoryForItem(long imageDimensions, bool isRaw, LandeZa.OpticsPro.Interfaces.Metadata.PixelFormat pixelFormat) { return 0; }
    }
}
