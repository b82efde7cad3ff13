/*
 * Declares the plug-in contracts for analytics, commands, database upgrade and import, item
 * filtering and sorting, command-line launch, corrected-image caching, thumbnail providers and
 * assorted helpers. Most service contracts carry ExportModuleType, the filter and sorter contracts
 * carry DelayedExportType, and data-shaped contracts such as descriptors, options, cached images
 * and metadata views carry neither. Data moves between contracts through shared types. A version
 * read by IDbVersionReader is a long like an upgrader's FromVersion and ToVersion. An importer
 * reports through an IDbImporterProgression whose events use the delegates declared beside it. A
 * thumbnail provider's scale and region callbacks produce the same uint and Rectangle types its
 * NewImageAvailable event later carries.
 */
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Compatibility;
using LandeZa.OpticsPro.Interfaces.Database;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;

namespace LandeZa.OpticsPro.Interfaces.Analytics
{
    [ExportModuleType]
    public interface IProcessingFlagAnalyticsProvider
    {
        /// <summary>
        /// The flag is a ShouldProcess value, so a caller reports Yes, No or Maybe rather than a
        /// plain bool.
        /// </summary>
        void UpdateFlaggedImages(ShouldProcess flag);
    }
}

namespace LandeZa.OpticsPro.Interfaces.Commands
{
    public interface ICommandDescriptor
    {
        System.Windows.Media.ImageSource Icon { get; }
        string Name { get; }
        string ToolTip { get; }
        IEnumerable<InputGesture> Gestures { get; }
    }

    /// <summary>
    /// Extends WPF's ICommand with Bind and Unbind on a UIElement, and IRoutedCommandProvider hands
    /// these commands out as its Commands sequence.
    /// </summary>
    public interface IBaseCommand : ICommand, ISharedModule
    {
        void Bind(UIElement element);
        void Unbind(UIElement element);
    }

    [ExportModuleType]
    public interface ICommandDataChecker : ISharedModule
    {
        /// <summary>
        /// Two overloads accept the two drop payload types. Both return paths as strings, which
        /// AreFilesFromSameFolder takes directly as its IEnumerable&lt;string&gt;.
        /// </summary>
        IEnumerable<string> GetSupportedImageFiles(IDropCommandData commandData);
        IEnumerable<string> GetSupportedImageFiles(IDropData dropData);

        bool AreFilesFromSameFolder(IEnumerable<string> files);
    }

    [ExportModuleType]
    public interface IRoutedCommandProvider : ISharedModule
    {
        IEnumerable<IBaseCommand> Commands { get; }
    }
}

namespace LandeZa.OpticsPro.Interfaces.Database
{
    [ExportModuleType]
    public interface IDbUpgrader : ISharedModule
    {
        /// <summary>
        /// FromVersion and ToVersion are longs, the same type TryReadVersion returns through its
        /// out parameter, so a version read from a connection can be compared against an upgrader's
        /// range.
        /// </summary>
        long FromVersion { get; }
        long ToVersion { get; }

        /// <summary>
        /// path is passed by ref, so after the call the caller's variable holds whatever path the
        /// implementation assigned, which may differ from the one passed in. The bool return
        /// carries the outcome.
        /// </summary>
        bool Upgrade(ref string path, bool needBackup);
    }

    [ExportModuleType]
    public interface IDbVersionReader : ISharedModule
    {
        bool TryReadVersion(System.Data.IDbConnection connection, out long version);
    }

    public interface IDopDb
    {
        string DatabaseFilePath { get; }
        bool CopyDatabase(string sourceFile, string destPath);
        /// <summary>
        /// Both SQL methods take params object[] after the command text, so parameters are written
        /// as a plain argument list. ExecuteSQLCommand returns an int, and ExecuteSQLQuery&lt;T&gt;
        /// returns a sequence typed as T.
        /// </summary>
        int ExecuteSQLCommand(string commandText, params object[] parameters);
        bool OpenDatabase(string filePath);
        void SaveChanges();
        /// <summary>
        /// save defaults to true, so Terminate() with no argument is the same call as
        /// Terminate(true).
        /// </summary>
        void Terminate(bool save = true);
        IEnumerable<T> ExecuteSQLQuery<T>(string commandText, params object[] parameters);
    }
}

namespace LandeZa.OpticsPro.Interfaces.DbImporter
{
    [ExportModuleType]
    public interface IDbImporter : ISharedModule
    {
        IDbImporterDescriptor Descriptor { get; }
        /// <summary>
        /// Import receives the progression object, which offers SetMaximum, Increment, AppendError
        /// and Cancel and exposes the same descriptor type as the importer.
        /// </summary>
        void Import(string filepath, IDbImporterProgression progression);
    }

    public interface IDbImporterDescriptor
    {
        string Name { get; }
        string Description { get; }
        IEnumerable<string> SupportedExtensions { get; }
        Version Version { get; }
        string HintFilePath { get; }
    }

    /// <summary>
    /// Parameter order is current then total, matching the progression's Current and Total. Both
    /// are uint, so neither can be negative.
    /// </summary>
    public delegate void DbImporterProgressionHandler(uint current, uint total);
    public delegate void DbImporterErrorHandler(Exception newError);

    public interface IDbImporterProgression
    {
        uint Total { get; }
        uint Current { get; }

        void Cancel();
        void AppendError(Exception error);
        void SetMaximum(uint total);
        void Increment();

        IEnumerable<Exception> Errors { get; }
        IDbImporterDescriptor Descriptor { get; }

        event DbImporterProgressionHandler ProgressionChanged;
        event DbImporterErrorHandler ErrorChanged;
    }
}

namespace LandeZa.OpticsPro.Interfaces.Filtering
{
    /// <summary>
    /// Combines IFilter's Filter predicate and Enabled switch with display flags and
    /// NeedsRefreshOnPropertyChanged, which answers per property name.
    /// </summary>
    [PelveNex.Extensibility.Attributes.DelayedExportType(typeof(IDopItemFilter))]
    public interface IDopItemFilter : IFilter, ISharedModule
    {
        bool IsVisible { get; }
        bool BeginGroup { get; }
        bool NeedsRefreshOnPropertyChanged(string propertyName);
    }

    [PelveNex.Extensibility.Attributes.DelayedExportType(typeof(IDopItemSorter))]
    public interface IDopItemSorter : ISharedModule
    {
        string DisplayName { get; }
        string FieldName { get; }
        bool Enabled { get; set; }
    }

    public interface IFilter
    {
        string DisplayName { get; }
        string FilterName { get; }
        bool Enabled { get; set; }

        /// <summary>
        /// Filter takes object rather than a typed item, so each implementation must check or cast
        /// the item's type itself.
        /// </summary>
        bool Filter(object item);
    }

    public interface IDopItemFilterMetadata
    {
        /// <summary>
        /// DefaultValue records int.MaxValue, the largest int, so no explicit Order can exceed the
        /// default.
        /// </summary>
        [System.ComponentModel.DefaultValue(int.MaxValue)]
        int Order { get; }
    }

    public interface IDopItemSorterMetadata
    {
        [System.ComponentModel.DefaultValue(int.MaxValue)]
        int Order { get; }

        [System.ComponentModel.DefaultValue(false)]
        bool IsDefaultSorter { get; }

        /// <summary>
        /// AppliesTo defaults to typeof(IDopList) and IsDefaultSorter to false. These DefaultValue
        /// attributes only record the values for whatever reads the metadata; they set nothing
        /// themselves.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(IDopList))]
        Type AppliesTo { get; }
    }
}

namespace LandeZa.OpticsPro.Interfaces.CommandLine
{
    [ExportModuleType]
    public interface ICommandLineLauncher : ISharedModule
    {
        /// <summary>
        /// All three members take the same options object, which carries Mode, ApplicationFilePath
        /// and the Files sequence.
        /// </summary>
        bool CanLaunch(ICommandLineLauncherOptions options);
        void Launch(ICommandLineLauncherOptions options);
        string GetStartupMethodAnalytics(ICommandLineLauncherOptions options);
    }

    public interface ICommandLineLauncherOptions
    {
        string Mode { get; }
        string ApplicationFilePath { get; }
        IEnumerable<string> Files { get; }
    }
}

namespace LandeZa.OpticsPro.Interfaces.Cache
{
    public interface ICachedCorrectedImage
    {
        string Path { get; }
        Guid SourceId { get; }
        ulong SourceSize { get; }
        DateTime SourceModificationDate { get; }
        long SettingsHash { get; }
        /// <summary>
        /// Rotation and CachedImageFileSize are the only settable properties of this contract;
        /// every other one is read-only.
        /// </summary>
        ImageRotation Rotation { get; set; }
        string CafId { get; }
        bool IsIccApplied { get; }
        LandeZa.OpticsPro.Interfaces.OutputSettings.ImageIccProfile CurrentIcc { get; }
        ulong CachedImageFileSize { get; set; }
        ulong CachedImageMemorySize { get; }

        /// <summary>
        /// The four parameters match the types of SourceSize, SourceModificationDate, SettingsHash
        /// and CafId, so a caller passes current source values to check against the cached entry's
        /// own.
        /// </summary>
        bool IsValid(ulong sourceSize, DateTime modificationDate, long settingsHash, string cafId);
    }

    [ExportModuleType]
    public interface IProfilesCache : ISharedModule
    {
        /// <summary>
        /// autoDispose defaults to true. ReleaseProfile takes back the same IProfile type that
        /// GetProfile returns.
        /// </summary>
        PelveNex.CorrectionEngine.Interfaces.Calibration.IProfile GetProfile(string cafId, bool autoDispose = true);
        void ReleaseProfile(PelveNex.CorrectionEngine.Interfaces.Calibration.IProfile profile);
    }

    /// <summary>
    /// Adds an in-memory bitmap, its uint Scale and pixel size, and LoadBitmap to the cached-image
    /// contract.
    /// </summary>
    public interface IPreviewCachedImage : ICachedCorrectedImage
    {
        PelveNex.CorrectionEngine.Interfaces.Image.IImage Bitmap { get; set; }
        uint Scale { get; set; }
        System.Drawing.Size CachedImageSize { get; set; }

        void LoadBitmap();
    }
}

namespace LandeZa.OpticsPro.Interfaces.Compatibility
{
    [ExportModuleType]
    public interface IDeploySampleModulesHelper : ISharedModule
    {
        void Deploy();
    }
}

namespace LandeZa.OpticsPro.Interfaces.CustomizationContext
{
    [ExportModuleType]
    public interface ICustomizeContextThumbnailProviderFactory : ISharedModule
    {
        /// <summary>
        /// computeScale maps an image size to a uint scale. computeRoi maps a size, a rotation and
        /// such a uint to a Rectangle.
        /// </summary>
        ICustomizeContextThumbnailProvider CreateThumbnailProvider(ICorrectionFilter filter, Func<System.Drawing.Size, uint> computeScale, Func<System.Drawing.Size, ImageRotation, uint, System.Drawing.Rectangle> computeRoi, int priority, QualityMode qualityMode);
    }

    public interface ICustomizeContextThumbnailProvider
    {
        event NewImageAvailableEventHandler NewImageAvailable;
        event ProcessingStatusChangedEventHandler ProcessingStatusChanged;
        event Action<ICustomizeContext, ICustomizeContext> CustomizeContextChanged;
        /// <summary>
        /// The event passes the provider itself, so one handler can serve several providers and
        /// read DisplayRotation from the argument.
        /// </summary>
        event Action<ICustomizeContextThumbnailProvider> DisplayRotationChanged;
        bool IsEnabled { get; set; }
        ImageRotation DisplayRotation { get; }
        ICorrectionFilter CorrectionFilter { get; }

        void RequestRefresh();
    }

    public delegate void NewImageAvailableEventHandler(ICustomizeContextSource context, PelveNex.CorrectionEngine.Interfaces.Image.IImage image, uint scale, System.Drawing.Rectangle roi, ICorrectionSettings correctionSettings);
    public delegate void ProcessingStatusChangedEventHandler(IDopItem item, long hash, bool isProcessing);
}

namespace LandeZa.OpticsPro.Interfaces.Helpers
{
    public interface IAmbiguityHelper
    {
        /// <summary>
        /// checkResolved is passed along with the reference item. GetModuleStatus returns
        /// ModuleStatus, whose values include CafAmbiguity and CafAmbiguityResolved.
        /// </summary>
        bool HasAmbiguities(IDopItem referenceItem, bool checkResolved);
        void OpenModuleAmbiguityUI(IDopItem referenceItem);
        ModuleStatus GetModuleStatus(IDopItem dopItem);
    }

    [ExportModuleType]
    public interface IClearViewCorrectionHelper : ISharedModule
    {
        bool IsCorrectionActive(ICorrectionSettings settings);
    }

    [ExportModuleType]
    public interface ICorrectionsAnalyticsHelper : ISharedModule
    {
        IEnumerable<KeyValuePair<string, object>> GetCorrectionSettingsToPush(ICorrectionSettings settings);
    }

    [ExportModuleType]
    public interface ICursorsHelper : ISharedModule
    {
        Cursor CreateWpfCursor(byte[] resource);
        /// <summary>
        /// hotSpot is a nullable Point defaulting to null, so callers may omit it. DestroyCursor
        /// takes the Windows Forms Cursor these overloads return, while CreateWpfCursor returns a
        /// WPF Cursor instead.
        /// </summary>
        System.Windows.Forms.Cursor CreateCursor(byte[] resource, System.Drawing.Point? hotSpot = null);
        System.Windows.Forms.Cursor CreateScaledCursor(System.Drawing.Bitmap bitmap, System.Drawing.Point? hotSpot = null);
        System.Windows.Forms.Cursor CreateScaledCursor(System.Windows.Forms.Cursor cursor, System.Drawing.Point? hotSpot = null);
        System.Windows.Forms.Cursor CreateCursor(System.Windows.FrameworkElement control);
        System.Windows.Forms.Cursor CreateCursor(System.Drawing.Bitmap bitmap);
        void DestroyCursor(System.Windows.Forms.Cursor cursor);
    }

    [ExportModuleType]
    public interface IDialogHelper : ISharedModule
    {
        bool IsDialogOpened { get; }
        /// <summary>
        /// Windows are passed as Func&lt;Window&gt;, so the implementation decides whether and when
        /// one is built. The Try forms return bool and the others return a Task.
        /// </summary>
        bool TryShowDialog(Func<Window> dialogFunc);
        System.Threading.Tasks.Task ShowDialog(Func<Window> dialogFunc);
        bool TryShow(Func<Window> dialogFunc);
        System.Threading.Tasks.Task Show(Func<Window> dialogFunc);
    }

    [ExportModuleType]
    public interface IExifHelper : ISharedModule
    {
        /// <summary>
        /// Takes the raw short orientation value and returns an ImageRotation. The GPS parsers
        /// return bool and hand their results back through out parameters.
        /// </summary>
        ImageRotation GetRotationFromExif(short exifRotation);
        bool TryParseDegreesDecimalMinutes(string gpsCoordinateRaw, out object[] gpsCoordinates, out string gpsRef);
        bool TryParseRationalAltitude(string gpsAltitudeRaw, out double gpsAltitude, out int gpsAltitudeRef);
    }

    public interface ILanguageHelper
    {
        /// <summary>
        /// Converts between language names and ISO codes in both directions, with a separate
        /// two-letter form.
        /// </summary>
        IEnumerable<string> GetLanguagesNames();
        string ToLanguage(string iso);
        string ToIsoCode(string lang);
        string ToTwoLetterIsoCode(string lang);
    }
}
