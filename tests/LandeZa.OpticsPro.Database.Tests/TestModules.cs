using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Database.Tests
{
    /// <summary>The program's sidecar service (062 in the program), with sidecars switched off.</summary>
    public class TestSidecarService : ISidecarService
    {
        public bool Enabled { get; set; }
        public bool AutoLoadSidecars { get; set; }
        public bool AutoSaveSidecars { get; set; }
        public IEnumerable<string> SupportedExtensions { get { return new string[0]; } }
        public void AddUsedGuid(Guid guid) { }
        public void RemoveUsedGuid(Guid guid) { }
        public bool IsGuidUsed(Guid guid) { return false; }
        public ISidecar ReadFromFileSource(IDopFileSource fileSource) { return null; }
        public SidecarSaveStatus SaveForFileSource(IDopFileSource fileSource, ref bool promptForOverwrite) { throw new NotSupportedException(); }
        public void Export(IEnumerable<IDopItem> items) { }
        public void ExportInteractive(IEnumerable<IDopItem> dopList) { }
        public void ImportInteractive(IEnumerable<IDopItem> dopList, bool overwriteDatabase = false) { }
        public bool SourceHasSidecar(IDopFileSource fileSource) { return false; }
        public void DeleteForFileSource(string sourcePath) { }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>The program's thumbnail service (062 in the program): no thumbnails.</summary>
    public class TestThumbnailService : IThumbnailService
    {
        public IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject) { return null; }
        public void CancelThumbnail(IThumbnail hasThumbnailObject) { }
        public void RequestThumbnailRefresh(IThumbnail thumbnail) { }
        public void RequestCorrectedThumbnail(IThumbnail thumbnail) { }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>Starts the service locator once with the services the catalogue entities ask for.</summary>
    public static class Program
    {
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            // As the program starts: the correction settings service (082) and the correction
            // settings (074), found by MEF, and the program's own services.
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(ICorrectionSettingsService).Assembly);
            ServiceLocatorInitializer.Registry.RegisterAssembly(typeof(CorrectionSettings).Assembly);
            foreach (var type in new[] { typeof(TestSidecarService), typeof(TestThumbnailService) })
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
}
