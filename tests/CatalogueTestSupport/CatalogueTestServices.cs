using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Uri;

// The program's own services (062 in the program) that the catalogue's data models (005) and the
// import plug-ins reach, as the catalogue tests of several parts compose them; a test project
// links this file and declares its own variants beside it.
namespace CatalogueTestSupport
{
    /// <summary>
    /// The program's catalogue service (062 in the program) on the catalogue DOPDB has open: saving
    /// saves DOPDB's changes.
    /// </summary>
    public class TestDatabaseService : IDopDatabaseService
    {
        /// <summary>
        /// Handlers added to these events are dropped, so subscribers are never called.
        /// </summary>
        public event Action<IDbImporterProgression> ImportDatabaseStarted { add { } remove { } }
        public event Action<IDbImporterProgression> ImportDatabaseFinished { add { } remove { } }
        public event Action DatabaseClosed { add { } remove { } }
        /// <summary>
        /// Reads the static DOPDB.EDMContext rather than anything on DOPDB.Instance, so the answer
        /// follows that context whichever way the catalogue was opened.
        /// </summary>
        public bool IsDatabaseOpened { get { return DOPDB.EDMContext != null; } }
        public string DefaultDatabaseFolderPath { get { throw new NotSupportedException(); } }
        /// <summary>
        /// A fixed name that need not match DatabaseFullPath, which comes from the catalogue DOPDB
        /// actually has open.
        /// </summary>
        public string DefaultDatabaseFileName { get { return "OpticsProDB.opdb"; } }
        /// <summary>
        /// Setting these names changes neither DatabaseFullPath nor the catalogue DOPDB opens.
        /// </summary>
        public string DatabaseFolderPath { get; set; }
        public string DatabaseFileName { get; set; }
        public string DatabaseFullPath { get { return DOPDB.Instance.DatabaseFilePath; } }
        /// <summary>
        /// Reports 1100 whatever the open file's own version is.
        /// </summary>
        public long CurrentDbVersion { get { return 1100; } }
        /// <summary>
        /// No importers are offered, so this is always an empty list.
        /// </summary>
        public IEnumerable<IDbImporterDescriptor> ImportersDescriptors { get { return new IDbImporterDescriptor[0]; } }
        public void SaveDatabase() { DOPDB.Instance.SaveChanges(); }
        /// <summary>
        /// A null path is passed on unchanged, leaving DOPDB to choose the file, and DOPDB's result
        /// is returned as is.
        /// </summary>
        public bool OpenDatabase(string customDatabaseFullPath = null) { return DOPDB.Instance.OpenDatabase(customDatabaseFullPath); }
        /// <summary>
        /// Terminate is called with its default argument here, while CatalogueFolderTest.Dispose
        /// passes false.
        /// </summary>
        public void CloseDatabase() { DOPDB.Instance.Terminate(); }
        public void SetDatabaseFullPath(string tempDb) { throw new NotSupportedException(); }
        public void MoveDatabase(string destinationFolderPath) { throw new NotSupportedException(); }
        public void ReloadDatabase() { throw new NotSupportedException(); }
        public bool BackupDatabase(string path, out string actualPath, bool addCurrentTimeSuffix = false, bool overwrite = false) { throw new NotSupportedException(); }
        public bool RestoreDatabase(string path) { throw new NotSupportedException(); }
        public bool TryGetDatabaseVersion(string databaseFilename, out long version, out bool isCurrentVersion) { throw new NotSupportedException(); }
        public void ImportDatabase(string filePath, IDbImporterDescriptor importerDescriptor) { throw new NotSupportedException(); }
        public void SetDatabaseFolder(string databaseFolder) { throw new NotSupportedException(); }
        /// <summary>
        /// Does nothing; changes reach the file through SaveDatabase.
        /// </summary>
        public void CommitWAL() { }
        public void CreateDatabaseFromResource(string dbPath) { throw new NotSupportedException(); }
        public void InitService() { }
        /// <summary>
        /// Always allows closing, and CloseService has nothing to release.
        /// </summary>
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>The program's sidecar service (062 in the program), with sidecars switched off.</summary>
    public class TestSidecarService : ISidecarService
    {
        /// <summary>
        /// Plain flags that start false and that nothing in this class reads, so setting Enabled
        /// does not turn sidecars on.
        /// </summary>
        public bool Enabled { get; set; }
        public bool AutoLoadSidecars { get; set; }
        public bool AutoSaveSidecars { get; set; }
        public IEnumerable<string> SupportedExtensions { get { return new string[0]; } }
        public void AddUsedGuid(Guid guid) { }
        public void RemoveUsedGuid(Guid guid) { }
        /// <summary>
        /// AddUsedGuid and RemoveUsedGuid record nothing, so every guid is reported unused, even
        /// one just added.
        /// </summary>
        public bool IsGuidUsed(Guid guid) { return false; }
        /// <summary>
        /// No sidecar is ever read: this gives null, and SourceHasSidecar below answers false to
        /// match.
        /// </summary>
        public ISidecar ReadFromFileSource(IDopFileSource fileSource) { return null; }
        /// <summary>
        /// Saving is unsupported and throws, unlike the export and import calls, which do nothing.
        /// </summary>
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
        /// <summary>
        /// Every object gets null as its thumbnail; the request and cancel calls below do nothing.
        /// </summary>
        public IThumbnail GetThumbnail(IHasThumbnail hasThumbnailObject) { return null; }
        public void CancelThumbnail(IThumbnail hasThumbnailObject) { }
        public void RequestThumbnailRefresh(IThumbnail thumbnail) { }
        public void RequestCorrectedThumbnail(IThumbnail thumbnail) { }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>The program's presets (062 in the program): the default preset has no correction.</summary>
    public class TestPresetManager : IPresetManager
    {
        /// <summary>
        /// All four preset properties give null, so a caller sees no preset of any kind.
        /// </summary>
        public IPreset DefaultPreset { get { return null; } }
        public IPreset NoCorrectionPreset { get { return null; } }
        public IPreset DefaultPresetForRawImages { get { return null; } }
        public IPreset DefaultPresetForRgbImages { get { return null; } }
        /// <summary>
        /// The one real conversion in these services: stored settings text is deserialized with
        /// ImageType.Undefined, whatever image the settings belong to.
        /// </summary>
        public ICorrectionSettings DeserializeCorrectionSettings(string storeSettings) { return CorrectionSettings.Deserialize(storeSettings, ImageType.Undefined); }
        public IPreset GetDefaultPresetFromMetadata(IDopMetadataHolder metadataHolder) { return null; }
    }

    /// <summary>The program's metadata loading (005 with the engine in the program): nothing to read.</summary>
    public class TestMetadataLoader : IMetadataLoader
    {
        public void Load(IDopFileSource singleSource) { }
        /// <summary>
        /// Load leaves the source unchanged, no Exif is built from metadata and the ambiguity
        /// updates do nothing.
        /// </summary>
        public IExif BuildExifFromMetadata(IDOPMetadata metadata) { return null; }
        public void UpdateFocalAmbiguity(IDopSingleSource singleSource) { }
        public void UpdateFocusAmbiguity(IDopSingleSource singleSource, IExif exif) { }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>The program's item factory and drop checks (062 in the program): unused here.</summary>
    public class TestItemFactory : IDopItemFactory, ICommandDataChecker
    {
        /// <summary>
        /// No items are created from any source URI.
        /// </summary>
        public IEnumerable<IDopItem> CreateDopItems(IDopUri sourceUri) { return new IDopItem[0]; }
        public IEnumerable<string> GetSupportedImageFiles(IDropCommandData commandData) { return new string[0]; }
        public IEnumerable<string> GetSupportedImageFiles(IDropData dropData) { return new string[0]; }
        /// <summary>
        /// Answers false for any list, including an empty one or a single file.
        /// </summary>
        public bool AreFilesFromSameFolder(IEnumerable<string> files) { return false; }
    }
}
