/*
 * Builds the process-wide service locator once for the data model tests: the first read of Locator
 * registers the two correction settings assemblies and then each listed type, and only then
 * initializes the locator. Later reads return the same locator.
 */
using System;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using CatalogueTestSupport;

namespace LandeZa.OpticsPro.DataModels.Tests
{
    /// <summary>
    /// Starts the service locator once, as the program does: the correction settings service
    /// (082), the correction settings (074), the data models' handlers, volume service and source
    /// checks (005) and the program's own services above.
    /// </summary>
    public static class Program
    {
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(CorrectionSettings).Assembly);
            // Types in this list are registered one by one, in this order.
            var dataModels = typeof(DopFileSourceHandler).Assembly;
            foreach (var type in new[]
            {
                typeof(DopFileSourceHandler), dataModels.GetType("LandeZa.OpticsPro.DataModels.Handlers.DopInputItemHandler", true),
                typeof(TestDatabaseService), typeof(TestSidecarService), typeof(TestThumbnailService),
                typeof(ItemSourceCheckingService), typeof(DopVolumeHandler), typeof(TestPresetManager), typeof(TestMetadataLoader), typeof(TestItemFactory)
            })
            {
                // A refused registration throws, naming the type, before the locator starts.
                if (!ServiceLocatorInitializer.Registry.RegisterType(type))
                {
                    throw new InvalidOperationException("Can't register " + type);
                }
            }

            // Runs only after every registration has succeeded.
            ServiceLocatorInitializer.Initialize();
            return Services.Helper.ServiceLocator();
        });

        public static IServiceLocator Locator { get { return locator.Value; } }
    }
}
