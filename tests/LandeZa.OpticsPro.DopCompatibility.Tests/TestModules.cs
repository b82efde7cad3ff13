/*
 * Provides the program services that the catalogue's data models reach, built so that a test
 * import runs without files, profiles or downloads. The two factories ask the service locator for
 * every registered builder whose Prefix equals the URI scheme and return the first non-null
 * result, so the locator must already hold those builders before either factory is called. The
 * preset manager and metadata loader give only the minimum an item needs to be created: a fixed
 * default preset and an empty metadata record. The profiles manager and downloader report nothing
 * installed and nothing available, so any profile lookup made during import finds no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Moq;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.Uri;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Interfaces;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using CatalogueTestSupport;

namespace LandeZa.OpticsPro.DopCompatibility.Tests
{
    using Uri = System.Uri;

    // The program's own services that the catalogue's data models (005) reach; 062 has them in the
    // program. Only what the v6 import goes through does anything.

    /// <summary>As 062's DopSourceFactory: the first builder of the URI's scheme that builds sources.</summary>
    public class TestSourceFactory : IDopSourceFactory
    {
        public IEnumerable<IDopSource> CreateDopSources(IDopUri sourceUri)
        {
            // Select is lazy, so builders run in locator order only until one returns non-null;
            // for example, if two "file" builders exist and the first returns null, the second
            // one's sources are returned. If no builder matches the scheme, or every match returns
            // null, the result is null rather than an empty sequence.
            return PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<IDopSourceBuilder>().Where(b => b.Prefix == sourceUri.Scheme)
                           .Select(b => b.BuildDopSources(sourceUri)).FirstOrDefault(s => s != null);
        }
    }

    /// <summary>As 062's DopItemFactory: the first builder of the URI's scheme that builds items.</summary>
    public class TestItemFactory : IDopItemFactory, ICommandDataChecker
    {
        public IEnumerable<IDopItem> CreateDopItems(IDopUri sourceUri)
        {
            // Same lookup as the source factory, on item builders; the result is null when no
            // builder of the scheme returns items.
            return PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<IDopItemBuilder>().Where(b => b.Prefix == sourceUri.Scheme)
                           .Select(b => b.BuildItems(sourceUri)).FirstOrDefault(i => i != null);
        }
        /// <summary>
        /// No drop is ever recognised as holding image files, whatever the command data carries.
        /// </summary>
        public IEnumerable<string> GetSupportedImageFiles(IDropCommandData commandData) { return new string[0]; }
        public IEnumerable<string> GetSupportedImageFiles(IDropData dropData) { return new string[0]; }
        /// <summary>
        /// Returns false for any file list, including an empty one.
        /// </summary>
        public bool AreFilesFromSameFolder(IEnumerable<string> files) { return false; }
    }

    /// <summary>A new item starts from a default preset that corrects nothing.</summary>
    public class TestPresetManager : IPresetManager
    {
        /// <summary>
        /// All four preset properties are null; the only preset object this manager hands out comes
        /// from GetDefaultPresetFromMetadata.
        /// </summary>
        public IPreset DefaultPreset { get { return null; } }
        public IPreset NoCorrectionPreset { get { return null; } }
        public IPreset DefaultPresetForRawImages { get { return null; } }
        public IPreset DefaultPresetForRgbImages { get { return null; } }
        /// <summary>
        /// The settings are always read as ImageType.Undefined, whatever image the stored string
        /// belongs to.
        /// </summary>
        public ICorrectionSettings DeserializeCorrectionSettings(string storeSettings) { return CorrectionSettings.Deserialize(storeSettings, ImageType.Undefined); }
        /// <summary>
        /// Each call builds a new Moq object whose DisplayName is "Default" and whose
        /// CorrectionSettings is a default CorrectionSettings; the metadata holder is ignored.
        /// </summary>
        public IPreset GetDefaultPresetFromMetadata(IDopMetadataHolder metadataHolder) { return Mock.Of<IPreset>(p => p.DisplayName == "Default" && p.CorrectionSettings == new CorrectionSettings()); }
    }

    /// <summary>005's MetadataLoader needs the engine's EXIF reading and the licence.</summary>
    public class TestMetadataLoader : IMetadataLoader
    {
        public void Load(IDopFileSource singleSource)
        {
            // As 005's loader begins: an empty metadata record; nothing is read from the file.
            if (singleSource.Metadata == null)
            {
                // Runs only when the source has no metadata, so a second Load keeps the record
                // that is already there.
                singleSource.SetEmptyMetadata();
            }
        }
        /// <summary>
        /// Null EXIF means later steps have no camera data to match against.
        /// </summary>
        public IExif BuildExifFromMetadata(IDOPMetadata metadata) { return null; }
        /// <summary>
        /// Neither ambiguity update changes the source.
        /// </summary>
        public void UpdateFocalAmbiguity(IDopSingleSource singleSource) { }
        public void UpdateFocusAmbiguity(IDopSingleSource singleSource, IExif exif) { }
        public void InitService() { }
        /// <summary>
        /// Closing is never refused.
        /// </summary>
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>No optics modules installed (101's manager reads them from disk in the program).</summary>
    public class TestProfilesManager : IProfilesManager
    {
        /// <summary>
        /// The accessors discard handlers, so subscribers are never called and unsubscribing is
        /// harmless.
        /// </summary>
        public event Action<LoadCafState, object> LoadCafStateChanged { add { } remove { } }
        public event Action<IProfilesManager> ProfileListUpdated { add { } remove { } }
        public event EventHandler ProfilesAdded { add { } remove { } }
        public event EventHandler ProfilesRemoved { add { } remove { } }
        public IProfilesConfig ProfilesConfig { get { return null; } }
        public Version ProfilesListVersion { get { return null; } }
        /// <summary>
        /// Every profile query answers with an empty collection or zero, never null.
        /// </summary>
        public IEnumerable<IProfile> AllowedProfiles { get { return new IProfile[0]; } }
        public IEnumerable<IProfile> UnallowedProfiles { get { return new IProfile[0]; } }
        public IEnumerable<IProfile> OutOfDateProfiles { get { return new IProfile[0]; } }
        public int CountProfiles { get { return 0; } }
        /// <summary>
        /// None of the Add or Update methods load anything, and each reports false.
        /// </summary>
        public bool AddCafsFromDefaultDirectory() { return false; }
        public bool AddCafsFromDirectory(string cafsDirectory) { return false; }
        public bool AddCafsFromFiles(IEnumerable<string> cafsFilePath) { return false; }
        public IEnumerable<IProfile> GetAllMatchingProfiles(IExif exif) { return new IProfile[0]; }
        public bool UpdateProfilesList(string cafListFilePath) { return false; }
        public IProfile GetProfile(string id) { return null; }
        public IList<IProfile> GetProfiles(IExif exif) { return new List<IProfile>(); }
        public string[] GetProfilesIds(IExif exif) { return new string[0]; }
        public void RemoveProfile(IProfile profile, bool removeFromDisc = false) { }
        public void RemoveProfiles(IEnumerable<IProfile> profiles, bool removeFromDisc = false) { }
        /// <summary>
        /// Both out parameters must be assigned before return, so they get empty lists rather than
        /// null.
        /// </summary>
        public bool BuildProfilesList(IEnumerable<IExif> exifs, out ICollection<BodyType> bodies, out ICollection<string> cafIds) { bodies = new List<BodyType>(); cafIds = new List<string>(); return false; }
        public void LoadProfilesList() { }
        public void UnloadProfilesList() { }
        public void Dispose() { }
    }

    /// <summary>Nothing to download.</summary>
    public class TestProfilesDownloader : IProfilesDownloader
    {
        public IProfilesConfig ProfilesConfig { get { return null; } }
        public IEnumerable<BodyInfos> AvailableBodies { get { return new BodyInfos[0]; } }
        public IEnumerable<ICafInfos> AvailableCafs { get { return new ICafInfos[0]; } }
        public IEnumerable<ICafInfos> OutOfDateCafs { get { return new ICafInfos[0]; } }
        public void UpdateAllModules() { }
        /// <summary>
        /// Returns no downloader object; callers get null here.
        /// </summary>
        public IFileDownloaderAsync DownloadAsync(Uri baseUri, IEnumerable<ICafInfos> cafInfos) { return null; }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }
}
