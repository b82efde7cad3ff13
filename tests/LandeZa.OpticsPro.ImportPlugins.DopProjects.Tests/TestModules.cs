/*
 * Builds the shared service locator for the projects tests and supplies two program services that
 * the projects plug-in reaches. Program registers two whole assemblies, then a fixed set of types,
 * including two looked up by full name, and initializes the locator once on first access to
 * Locator. The list factory turns a project URI into a list through DopProjectListHandler, so
 * project lists come from the catalogue the test opened. The import plug-ins manager keeps only
 * TrackSelection and otherwise reports no plug-ins, no history and no selection.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Uri;
using CatalogueTestSupport;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Tests
{
    /// <summary>The program's list factory (062 in the program), for the project lists of the catalogue.</summary>
    public class TestDopListFactory : IDopListFactory
    {
        /// <summary>
        /// The description is ignored; the result is whatever the handler finds for the URI, and
        /// DopListExists is true exactly when that is non-null.
        /// </summary>
        public IDopList CreateDopList(IDopUri listUri, IDopListDescription description) { return DopProjectListHandler.GetProjectByUri(listUri); }
        public bool DopListExists(IDopUri listUri) { return DopProjectListHandler.GetProjectByUri(listUri) != null; }
    }

    /// <summary>The import plug-ins manager (055, started by the program): only the selection tracking the list asks.</summary>
    public class TestImportPluginsManager : IImportPluginsManager
    {
        /// <summary>
        /// Handlers are discarded, so visibility changes reach no one.
        /// </summary>
        public event Action<IImportPlugin> PluginVisibilityChanged { add { } remove { } }
        public string CurrentPluginName { get { return null; } }
        public IEnumerable<IImportPlugin> ImportPlugins { get { return new IImportPlugin[0]; } }
        /// <summary>
        /// The only member that keeps state: whatever was last set.
        /// </summary>
        public bool TrackSelection { get; set; }
        /// <summary>
        /// History is empty whatever count or list type is asked.
        /// </summary>
        public IEnumerable<IImportHistoryItem> GetHistory(int count) { return new IImportHistoryItem[0]; }
        public IEnumerable<IImportHistoryItem> GetHistory(string listType, int count) { return new IImportHistoryItem[0]; }
        /// <summary>
        /// The plug-in's chosen list is not kept, so CurrentPluginName stays null.
        /// </summary>
        public void SetList(IImportPlugin plugin, IDopUri uri) { }
        public void ClearSelectedList() { }
        /// <summary>
        /// Selection is never tracked for any plug-in.
        /// </summary>
        public bool ShouldTrackSelection(IImportPlugin plugin) { return false; }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>
    /// Starts the service locator once, as the program does: the correction settings (082, 074),
    /// the data models' handlers (005), the projects plug-in and its list (063) and the program's
    /// own services above.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Lazy's default mode runs the factory once even if several threads read Locator together;
        /// if it throws, Lazy keeps the exception and rethrows it on every later access.
        /// </summary>
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            // Whole assemblies are registered first, before the individual types below.
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(CorrectionSettings).Assembly);
            // Two handler and plug-in types are found by full name with throwOnError true, so a
            // wrong name fails with TypeLoadException rather than registering null.
            var dataModels = typeof(DopFileSourceHandler).Assembly;
            var projects = typeof(DopProjectsListViewModel).Assembly;
            foreach (var type in new[]
            {
                typeof(DopFileSourceHandler), dataModels.GetType("LandeZa.OpticsPro.DataModels.Handlers.DopInputItemHandler", true),
                projects.GetType("LandeZa.OpticsPro.ImportPlugins.DopProjects.Plugin.Plugin", true), typeof(DopProjectsListViewModel),
                typeof(TestDatabaseService), typeof(TestSidecarService), typeof(TestThumbnailService),
                typeof(LandeZa.OpticsPro.DataModels.ItemSourceCheckingService), typeof(LandeZa.OpticsPro.DataModels.Handlers.DopVolumeHandler), typeof(TestPresetManager), typeof(TestMetadataLoader), typeof(TestItemFactory),
                typeof(TestDopListFactory), typeof(TestImportPluginsManager)
            })
            {
                // A refused registration stops setup with the type's name before Initialize runs.
                if (!ServiceLocatorInitializer.Registry.RegisterType(type))
                {
                    throw new InvalidOperationException("Can't register " + type);
                }
            }

            // Initialize comes only after every registration, so all the types above are known
            // when the locator starts.
            ServiceLocatorInitializer.Initialize();
            return PelveNex.Extensibility.Services.Helper.ServiceLocator();
        });

        /// <summary>
        /// Every read returns the same locator built by the lazy factory.
        /// </summary>
        public static IServiceLocator Locator { get { return locator.Value; } }
    }
}
