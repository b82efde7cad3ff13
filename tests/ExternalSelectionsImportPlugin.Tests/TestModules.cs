/*
 * Provides the item factory and the one-time service locator that the external selection tests
 * share. Program.Locator wraps a Lazy, so its first read registers the settings assemblies and a
 * fixed list of handler, test service and factory types, then initializes the locator. Later reads
 * return that same locator. TestItemFactory, registered there as the item factory, adds and saves
 * one catalogue item per call, so items made during a test are in the database that test opened.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Uri;
using CatalogueTestSupport;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Tests
{
    /// <summary>
    /// The program's item factory and drop checks (062 in the program): each file of a
    /// "dopinputitem" URI becomes one new item of the catalogue.
    /// </summary>
    public class TestItemFactory : IDopItemFactory, ICommandDataChecker
    {
        /// <summary>
        /// Static and never reset, so ids keep rising across factory instances and tests within the
        /// process.
        /// </summary>
        private static long lastId;

        public IEnumerable<IDopItem> CreateDopItems(IDopUri sourceUri)
        {
            // Fetches the thumbnail service from the global locator on every call, so the locator
            // has to be initialized before items are created.
            var item = new EFDOPInputItem(PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<IThumbnailService>())
            {
                Id = ++lastId,
                CreationDate = DateTime.UtcNow,
                ModificationDate = DateTime.UtcNow,
                Name = System.IO.Path.GetFileName(sourceUri.ToWindowsPath()),
                Uuid = Guid.NewGuid().ToString().ToUpper()
            };
            // Saved at once, so handlers that query the catalogue see the item straight away.
            DOPDB.EDMContext.AddToItems(item);
            DOPDB.Instance.SaveChanges();
            return new IDopItem[] { item };
        }

        /// <summary>
        /// Reports no supported image files and never the same folder, so drop checks accept
        /// nothing.
        /// </summary>
        public IEnumerable<string> GetSupportedImageFiles(IDropCommandData commandData) { return new string[0]; }
        public IEnumerable<string> GetSupportedImageFiles(IDropData dropData) { return new string[0]; }
        public bool AreFilesFromSameFolder(IEnumerable<string> files) { return false; }
    }

    /// <summary>
    /// Starts the service locator once, as the program does: the correction settings (082, 074),
    /// the data models' handlers (005, with the external selections' handler) and the program's own
    /// services above.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Lazy's default mode runs this factory once even under concurrent reads, and it caches an
        /// exception thrown here for later reads.
        /// </summary>
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(CorrectionSettings).Assembly);
            // GetType with true throws if the named handler type is missing from the data models
            // assembly.
            var dataModels = typeof(DopFileSourceHandler).Assembly;
            foreach (var type in new[]
            {
                typeof(DopFileSourceHandler), dataModels.GetType("LandeZa.OpticsPro.DataModels.Handlers.DopInputItemHandler", true), typeof(ExternalSelectionHandler),
                typeof(TestDatabaseService), typeof(TestSidecarService), typeof(TestThumbnailService),
                typeof(LandeZa.OpticsPro.DataModels.ItemSourceCheckingService), typeof(LandeZa.OpticsPro.DataModels.Handlers.DopVolumeHandler), typeof(TestPresetManager), typeof(TestMetadataLoader), typeof(TestItemFactory)
            })
            {
                // RegisterType reporting false makes the first Locator read fail with the type's
                // name.
                if (!ServiceLocatorInitializer.Registry.RegisterType(type))
                {
                    throw new InvalidOperationException("Can't register " + type);
                }
            }

            ServiceLocatorInitializer.Initialize();
            return PelveNex.Extensibility.Services.Helper.ServiceLocator();
        });

        /// <summary>
        /// Every read goes through the Lazy, so registration happens on first use.
        /// </summary>
        public static IServiceLocator Locator { get { return locator.Value; } }
    }
}
