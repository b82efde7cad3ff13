/*
 * Wraps one film-strip item for binding. It reads the item and its source's metadata to build
 * display strings, statuses and counts, and it turns user edits of name, rank, processing choice
 * and status into writes on the item followed by a save. The constructor hooks the item, its
 * source and its thumbnail. Their events come back through ForwardDopItemChanges, OnSourceChanged,
 * the metadata, CAF and item-list handlers and the thumbnail handlers, which re-raise property
 * changes and rerun UpdateModuleStatus. ModuleStatus is the only metadata-derived value kept in a
 * field; the other values are computed on each read. Cleanup must be called when the view model is
 * dropped, to unhook these handlers and cancel its thumbnail request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Ambiguity;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.IO;
using LandeZa.OpticsPro.OctopusClient;
using LandeZa.OpticsPro.Properties;
using PelveNex.CorrectionEngine;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using Solvanex.CafManagement;
using PelveNex.DataBinding.Extensions;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.LocalizationHelpers;
using PelveNex.UI;
using Solvanex.UI.Commands;
using Solvanex.Mvvm.Commands;
using Solvanex.UI.DialogBox;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.FilmStrip.ViewModels
{
    using Services = PelveNex.Extensibility.Services;
    [DebuggerDisplay("Name: {Name}")]
    public partial class DopItemViewModel : ViewModelBase
    {
        /// <summary>
        /// The wrapped item is fixed for the life of the view model, but its Source can be
        /// replaced; OnSourceChanged moves the source-level handlers when that happens.
        /// </summary>
        private readonly IDopItem dopItem;

        private readonly ICommand downloadCafCommand;
        private readonly ICommand cafAmbiguityCommand;
        private readonly ICommand expandCollapseGroupCommand;
        private readonly ICommand renameCommand;
        private readonly ICommand itemIsVisibleChangedCommand;
        /// <summary>
        /// Resolved once per instance. Its CurrentList decides InsertionOrder and receives the
        /// input items that SourceItemsChanged mirrors in or out.
        /// </summary>
        private readonly IDopSelectionManager selectionManager;

        /// <summary>
        /// Set from outside. ExpandCollapseGroupExecute toggles the expansion of this group and
        /// does nothing while it is null.
        /// </summary>
        private DopItemGroupViewModel group;

        private bool isEditable;
        private bool isInEditMode;
        private bool isMaster;
        /// <summary>
        /// Starts as CafUndefined, but the constructor's UpdateModuleStatus call replaces it, at
        /// least with NoCaf, before any binding can read it.
        /// </summary>
        private ModuleStatus moduleStatus = ModuleStatus.CafUndefined;
        /// <summary>
        /// A cached copy of thumbnail.Status, refreshed only by ThumbnailStatusChanged. Thumbnail,
        /// ThumbnailAltText and DisplayRotation switch on this copy, not on the live thumbnail.
        /// </summary>
        private ThumbnailStatus thumbnailStatus;
        /// <summary>
        /// Stays null when the item is not IHasThumbnail. Thumbnail, Cleanup and
        /// CancelThumbnailLoading check for that.
        /// </summary>
        private IThumbnail thumbnail;

        /// <summary>
        /// The order matters. Thumbnail handlers come first, then the commands, then the source and
        /// item handlers. UpdateModuleStatus runs last, so ModuleStatus is computed from the
        /// current source once all hooks are in place.
        /// </summary>
        public DopItemViewModel(IDopItem item)
        {
            selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();

            dopItem = item;

            var handleableItem = dopItem as IHasThumbnail;
            if (handleableItem != null)
            {
                // thumbnailService is a static field declared further down. It is initialized when
                // the type is first used, before this constructor runs.
                thumbnail = thumbnailService.GetThumbnail(handleableItem);
                thumbnail.BitmapStatusChanged += ThumbnailStatusChanged;
                thumbnail.BitmapChanged += ThumbnailChanged;
                // The status is read after both handlers are attached. A status change at any
                // moment therefore ends up either in this read or in a handler call.
                thumbnailStatus = thumbnail.Status;
                // The thumbnail only reads its cache: a thumbnail not loaded yet is asked for.
                if (thumbnailStatus == ThumbnailStatus.NotLoaded)
                    thumbnail.RequestThumbnailRefresh();
            }

            // The expand/collapse command can always execute.
            expandCollapseGroupCommand = new RelayCommand(ExpandCollapseGroupExecute, CanExpandCollapseGroupExecuted);
            renameCommand = new RelayCommand(RenameExecute, CanRename);

            // Download is enabled only in the NoCafButAvailable state. The ambiguity command is
            // enabled only while AmbiguityHelper reports ambiguities for the item.
            downloadCafCommand = new RelayCommand(DownloadCafCommandExecuted, CanDownloadCafCommandExecuted);
            cafAmbiguityCommand = new RelayCommand(CafAmbiguityCommandExecuted, CanCafAmbiguityCommandExecuted);

            // Source handlers, including SourceChanged itself, are attached only when the item has
            // a source at construction time. An item created without a source therefore never runs
            // OnSourceChanged.
            if (dopItem.Source != null)
            {
                dopItem.Source.AvailabilityChanged += OnSourceAvailabilityChanged;
                dopItem.Source.SourceItemsChanged += SourceItemsChanged;
                dopItem.SourceChanged += OnSourceChanged;

                var singleSource = dopItem.Source as IDopSingleSource;
                if (singleSource != null)
                {
                    singleSource.MetadataChanged += DopItemMetadataChanged;
                    // Listens for changes of the CafId property only. OnSourceChanged and Cleanup
                    // release it with the same handler and selector.
                    singleSource.Subscribe(SourceCafIdChanged, s => s.CafId);
                    singleSource.CafStatusChanged += AmbiguityStatusChanged;
                }
            }
            // Item-level property changes are mapped to view-model properties by
            // ForwardDopItemChanges.
            dopItem.PropertyChanged += ForwardDopItemChanges;
            UpdateModuleStatus();
        }

        /// <summary>
        /// An availability change only re-raises ProcessingStatus; bindings read it again from the
        /// item.
        /// </summary>
        private void OnSourceAvailabilityChanged()
        {
            RaisePropertyChanged(() => ProcessingStatus);
        }

        /// <summary>
        /// Moves the CAF and metadata handlers from the old source to the new one, then refreshes
        /// everything that reads the source.
        /// </summary>
        private void OnSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
        {
            if (previousSource != null)
            {
                var singleSource = previousSource as IDopSingleSource;
                if (singleSource != null)
                {
                    singleSource.Unsubscribe(SourceCafIdChanged, s => s.CafId);
                    singleSource.CafStatusChanged -= AmbiguityStatusChanged;
                }

                var previousSingleSource = previousSource as IDopMetadataHolder;
                if (previousSingleSource != null)
                    previousSingleSource.MetadataChanged -= DopItemMetadataChanged;
            }

            // When the item loses its source, only the unhooking runs and no property is
            // re-raised.
            if (newSource != null)
            {
                var newSingleSource = newSource as IDopSingleSource;
                if (newSingleSource != null)
                {
                    newSingleSource.Subscribe(SourceCafIdChanged, s => s.CafId);
                    newSingleSource.CafStatusChanged += AmbiguityStatusChanged;
                }

                var newMetadataSource = newSource as IDopMetadataHolder;
                if (newMetadataSource != null)
                    newMetadataSource.MetadataChanged += DopItemMetadataChanged;

                // RaiseAllChanges does not cover ModuleStatus or ModuleToolTip. The
                // UpdateModuleStatus call that follows is what refreshes them for the new source.
                RaiseAllChanges();

                UpdateModuleStatus();
            }
        }

        /// <summary>
        /// Every CAF-state change, whether a status change or a CafId change, is funneled into
        /// UpdateModuleStatus. The argument is not used.
        /// </summary>
        private void AmbiguityStatusChanged(IDopSingleSource obj)
        {
            UpdateModuleStatus();
        }

        private void SourceCafIdChanged(object sender, PropertyChangedEventArgs e)
        {
           UpdateModuleStatus();
        }

        /// <summary>
        /// The aperture is formatted with one decimal, so 2.8 gives "F2.8" and 8 gives "F8.0". Like
        /// every metadata getter here, it casts Source to IDopMetadataHolder once HasMetadata is
        /// true, and that cast throws if the source is not one.
        /// </summary>
        public string ApertureToolTip
        {
            get
            {
                return dopItem.HasMetadata && ((IDopMetadataHolder)dopItem.Source).Metadata.Aperture != null
                           ? string.Format("F{0:0.0}", ((IDopMetadataHolder)dopItem.Source).Metadata.Aperture.Value)
                           : string.Empty;
            }
        }

        /// <summary>
        /// Converts the stored status, not the ProcessingStatus property. With ShouldProcess.No and
        /// a stored ReadyToProcess, the status shows Skipped while this tooltip gives the ready
        /// text.
        /// </summary>
        public string BatchStatusToolTip
        {
            get
            {
                return DopItem != null ? BatchStatusToToolTipConverter(dopItem.ProcessingStatus) : String.Empty;
            }
        }

        /// <summary>
        /// Passes a null Body straight through, while CameraToolTip turns a null Body into an empty
        /// string.
        /// </summary>
        public string CameraBody
        {
            get { return !dopItem.HasMetadata ? string.Empty : ((IDopMetadataHolder)DopItem.Source).Metadata.Body; }
        }

        public string CameraToolTip
        {
            get
            {
                return dopItem.HasMetadata && ((IDopMetadataHolder)dopItem.Source).Metadata.Body != null
                           ? ((IDopMetadataHolder)dopItem.Source).Metadata.Body
                           : string.Empty;
            }
        }

        /// <summary>
        /// The cast requires an input item; for any other item this getter throws
        /// InvalidCastException. A null reason gives an empty string.
        /// </summary>
        public string CannotProcessReasonToolTip
        {
            get
            {
                CannotProcessReason? reason = ((IDopInputItem) dopItem).CannotProcessReason;
                return reason == null ? string.Empty : LocalizedEnumConverter.GetEnumDescription(reason.Value, Environment.NewLine);
            }
        }

        public DateTime CreationDate
        {
            get { return dopItem.CreationDate; }
        }

        /// <summary>
        /// The Delete key's display text in the resource culture, not the thread culture.
        /// </summary>
        public string DeleteShortcutLabel
            {
                get { return new KeyGesture(Key.Delete).GetDisplayStringForCulture(Resources.Culture); }
            }

        /// <summary>
        /// Gives text only when both sides are known, with width first. For example, Width 6000 and
        /// Height 4000 give "6000x4000  px".
        /// </summary>
        public string DimensionToolTip
        {
            get
            {
                if (dopItem.HasMetadata)
                {
                    if (((IDopMetadataHolder)DopItem.Source).Metadata.Height != null &&
                        ((IDopMetadataHolder)DopItem.Source).Metadata.Width != null)
                    {
                        long height = ((IDopMetadataHolder)DopItem.Source).Metadata.Height.Value;
                        long width = ((IDopMetadataHolder)DopItem.Source).Metadata.Width.Value;
                        return string.Format("{0:0}x{1:0}  px",
                                             width, height);
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Zero when there is no metadata or when ImageSize is null.
        /// </summary>
        public long Dimensions
        {
            get { return (dopItem.HasMetadata) ? ((IDopMetadataHolder)DopItem.Source).Metadata.ImageSize ?? 0 : 0; }
        }

        /// <summary>
        /// Zero until the thumbnail is Loaded. ThumbnailChanged re-raises it when the bitmap or its
        /// status changes.
        /// </summary>
        public ImageRotation DisplayRotation
        {
            get
            {
                return thumbnailStatus == ThumbnailStatus.Loaded ? RotationHelper.Instance.ComputeDisplayRotation(dopItem, thumbnail) : 0;
            }
        }

        /// <summary>
        /// DoneStatus, ErrorStatus, RunningStatus and WaitingStatus test the stored status, so they
        /// ignore the Skipped mapping of ProcessingStatus.
        /// </summary>
        public bool DoneStatus
        {
            get { return DopItem.ProcessingStatus == BatchStatus.ProcessDone; }
        }

        public IDopItem DopItem
        {
            get { return dopItem; }
        }

        public ICommand DownloadCafCommand
        {
            get { return downloadCafCommand; }
        }

        public ICommand CafAmbiguityCommand
        {
            get { return cafAmbiguityCommand; }
        }

        /// <summary>
        /// The item's messages are joined with "\n", so ["a", "b"] gives "a\nb"; a null list gives
        /// an empty string.
        /// </summary>
        public string Errors
        {
            get { return DopItem.Errors == null ? string.Empty : string.Join("\n", DopItem.Errors); }
        }

        public bool ErrorStatus
        {
            get { return DopItem.ProcessingStatus == BatchStatus.ProcessError; }
        }

        public ICommand ExpandCollapseGroupCommand
        {
            get { return expandCollapseGroupCommand; }
        }

        public string ExposureTimeToolTip
        {
            get
            {
                return dopItem.HasMetadata && ((IDopMetadataHolder)DopItem.Source).Metadata.ExposureTime != null
                           ? FormatExposureTime(((IDopMetadataHolder)DopItem.Source).Metadata.ExposureTime.Value)
                           : string.Empty;
            }
        }

        /// <summary>
        /// Empty for any source that is not a file source.
        /// </summary>
        public string Extension
        {
            get { return DopItem != null && DopItem.Source != null && DopItem.Source is IDopFileSource ? DopItem.Source.Extension : string.Empty; }
        }

        public string FlashToolTip
        {
            get
            {
                if (dopItem.HasMetadata && ((IDopMetadataHolder)DopItem.Source).Metadata.FlashMode != null)
                {
                    // FlashMode is narrowed to short before the enum cast, so only its low 16 bits
                    // select the ExifFlashMode value. The description is built with ", " as the
                    // separator.
                    var nb = (ExifFlashMode) (short) ((IDopMetadataHolder) DopItem.Source).Metadata.FlashMode.Value;
                    return LocalizedEnumConverter.GetEnumDescription(nb, ", ");
                }
                return string.Empty;
            }
        }

        public string FocalLengthToolTip
        {
            get
            {
                // Two decimals and a unit, so 50 gives "50.00  mm".
                return dopItem.HasMetadata && ((IDopMetadataHolder)DopItem.Source).Metadata.FocalLength != null
                    ? string.Format("{0:0.00}  mm",
                                    ((IDopMetadataHolder)DopItem.Source).Metadata.FocalLength.Value)
                    : string.Empty;
            }
        }

        public string FormatName
        {
            get { return dopItem.HasMetadata ? LocalizedEnumConverter.GetEnumDescription(((IDopMetadataHolder)DopItem.Source).Metadata.FormatName) : string.Empty; }
        }

        /// <summary>
        /// Returns only the directory part of the file path. "D:\Shoots\img.dng" gives "D:\Shoots";
        /// a missing or empty path gives an empty string.
        /// </summary>
        public string FullPath
        {
            get
            {
                return DopItem != null && DopItem.Source is IDopFileSource
                       && !String.IsNullOrEmpty(((IDopFileSource) DopItem.Source).FullPath)
                           ? Path.GetDirectoryName(((IDopFileSource) DopItem.Source).FullPath)
                           : String.Empty;
            }
        }

        public DopItemGroupViewModel Group
        {
            get { return group; }
            set
            {
                group = value;
                RaisePropertyChanged(() => Group);
            }
        }

        /// <summary>
        /// Meaningful only while the current list is a project list; in any other list it is 0.
        /// </summary>
        public int InsertionOrder
        {
            get
            {
                return DopItem != null && selectionManager.CurrentList is IDopProjectList
                    ? DopItem.GetInsertionOrder((IDopProjectList) selectionManager.CurrentList)
                    : 0;
            }
        }

        /// <summary>
        /// Tests the same condition as RunningStatus.
        /// </summary>
        public bool IsBeingProcessed
        {
            get { return dopItem.ProcessingStatus == BatchStatus.Processing; }
        }

        /// <summary>
        /// This setter and the ones for IsInEditMode and IsMaster raise a notice on every set, even
        /// when the value is unchanged.
        /// </summary>
        public bool IsEditable
        {
            get { return isEditable; }
            set
            {
                isEditable = value;
                RaisePropertyChanged(() => IsEditable);
            }
        }

        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged(() => IsInEditMode);
            }
        }

        public bool IsMaster
        {
            get { return isMaster; }
            set
            {
                isMaster = value;
                RaisePropertyChanged(() => IsMaster);
            }
        }

        /// <summary>
        /// False without metadata, so IsRawToolTip then shows the RGB text.
        /// </summary>
        public bool IsRaw
        {
            get { return dopItem.HasMetadata && ((IDopMetadataHolder)DopItem.Source).Metadata.IsRaw; }
        }

        public string IsRawToolTip
        {
            get { return IsRaw ? Resources.BoxRAW : Resources.BoxRGB; }
        }

        public string IsoToolTip
        {
            get
            {
                return dopItem.HasMetadata && ((IDopMetadataHolder)DopItem.Source).Metadata.ISO != null
                    ? ((IDopMetadataHolder)DopItem.Source).Metadata.ISO.Value.ToString()
                    : string.Empty;
            }
        }

        /// <summary>
        /// Can return null when the metadata has no lens.
        /// </summary>
        public string Lens
        {
            get
            {
                return dopItem.HasMetadata ? ((IDopMetadataHolder)DopItem.Source).Metadata.Lens : string.Empty;
            }
        }

        /// <summary>
        /// ModuleToolTip depends on this value, so the setter raises both properties.
        /// </summary>
        public ModuleStatus ModuleStatus
        {
            get { return moduleStatus; }
            set
            {
                moduleStatus = value;
                RaisePropertyChanged(() => ModuleStatus);
                RaisePropertyChanged(() => ModuleToolTip);
            }
        }

        public string ModuleToolTip
        {
            get
            {
                switch (ModuleStatus)
                {
                    case ModuleStatus.CafAmbiguityResolved:
                    case ModuleStatus.CafLoadStatusOk:
                        // A source that is not a single source breaks out and ends with an empty
                        // string.
                        if (DopItem != null
                            && dopItem.Source != null
                            && DopItem.Source is IDopSingleSource)
                        {
                            return (DopItem.Source as IDopSingleSource).ModuleDescription;
                        }
                        break;
                    case ModuleStatus.NoCafButAvailable:
                    case ModuleStatus.NoCaf:
                        return Resources.CafNotAnswered;
                    case ModuleStatus.CafAmbiguity:
                        return Resources.ModuleAmbiguity_LANDEZAModuleAmbiguities;                        
                }
                
                // Reached by CafUndefined, by any other status without a case, and by the break
                // above.
                return string.Empty;
            }
        }

        /// <summary>
        /// Each set writes the name and saves the item at once. No notice is raised here; it comes
        /// back through ForwardDopItemChanges when the item reports "Name".
        /// </summary>
        public string Name
        {
            get { return dopItem.Name; }
            set
            {
                dopItem.Name = value;
                dopItem.Save();
            }
        }

        /// <summary>
        /// Formats the number of matching CAF ids into the resource text. A source that is not a
        /// single source gives an empty string.
        /// </summary>
        public string NumberOfCafAvailable
        {
            get
            {
                var dopSingleSource = DopItem.Source as IDopSingleSource;
                return dopSingleSource != null
                           ? string.Format(Resources.Caf_MoreElligibleAbsentModule, dopSingleSource.MatchingCafIds.Length)
                           : string.Empty;
            }
        }

        /// <summary>
        /// Builds a new collection on every read, so a binding only sees changes after
        /// OutputFileSource is raised again.
        /// </summary>
        public ObservableCollection<OutputFileItem> OutputFileSource
        {
            get
            {
                var list = new ObservableCollection<OutputFileItem>();
                var item = DopItem as IDopInputItem;
                if (item != null)
                {
                    var addedFilesPath = new List<string>();
                    // Enumerates a copy of the output items, so later changes to the item's list
                    // do not affect this loop.
                    var outputItems = new List<IDopOutputItem>(item.OutputItems.ToList());
                    foreach (IDopOutputItem outputItem in outputItems)
                    {
                        var source = outputItem.Source as IDopFileSource;
                        // Outputs without a file source are skipped, and each path is listed once.
                        // Two outputs that write the same file give a single entry.
                        if (source != null && !addedFilesPath.Contains(source.FullPath))
                        {
                            list.Add(new OutputFileItem(source.FullPath));
                            addedFilesPath.Add(source.FullPath);
                        }
                    }
                }
                return list;
            }
        }

        public BatchStatus ProcessingStatus
        {
            get
            {
                // Items switched off always show as Skipped, whatever status is stored. Non-input
                // items always read ShouldProcess.No, so they always show as Skipped too.
                return ShouldProcess == ShouldProcess.No ? BatchStatus.ProcessSkipped : dopItem.ProcessingStatus;
            }
            // Compares with the mapped getter. On a switched-off item, which already reads
            // Skipped, setting ProcessSkipped neither writes nor saves. A real change is saved,
            // and its notice comes back through ForwardDopItemChanges.
            set
            {
                if (value != ProcessingStatus)
                {
                    dopItem.ProcessingStatus = value;
                    dopItem.Save();
                }
            }
        }

        /// <summary>
        /// Rank and Rating are converted by their underlying values, and every set saves the item.
        /// </summary>
        public Rank Rank
        {
            get { return (Rank)dopItem.Rating; }
            set
            {
                dopItem.Rating = (Rating)value;
                dopItem.Save();
            }
        }

        public ICommand RenameFileCommand
        {
            get { return renameCommand; }
        }

        public ICommand ItemIsVisibleChangedCommand
        {
            get { return itemIsVisibleChangedCommand; }
        }

        public bool RunningStatus
        {
            get { return DopItem.ProcessingStatus == BatchStatus.Processing; }
        }

        /// <summary>
        /// Null without metadata, as well as when the shot date is unknown.
        /// </summary>
        public DateTime? ShotDate
        {
            get
            {
                return dopItem.HasMetadata ? ((IDopMetadataHolder)DopItem.Source).Metadata.ShotDate : null;
            }
        }

        public string ShotDateToolTip
        {
            get
            {
                // Uses the default ToString of the date, so the text follows the current culture.
                return dopItem.HasMetadata && ((IDopMetadataHolder)DopItem.Source).Metadata.ShotDate != null
                    ? ((IDopMetadataHolder)DopItem.Source).Metadata.ShotDate.ToString()
                    : string.Empty;
            }
        }

        /// <summary>
        /// Non-input items always read No. Setting a value on them does nothing and saves nothing.
        /// </summary>
        public ShouldProcess ShouldProcess
        {
            get
            {
                return dopItem is IDopInputItem ? ((IDopInputItem)dopItem).ShouldProcess : ShouldProcess.No;
            }
            set
            {
                if (dopItem is IDopInputItem)
                {
                    ((IDopInputItem)dopItem).ShouldProcess = value;
                    // ProcessingStatus is re-raised because its getter maps No to Skipped.
                    RaisePropertyChanged(() => ProcessingStatus);
                    dopItem.Save();
                }
            }
        }

        /// <summary>
        /// A single service instance shared by all view models, resolved once when the type is
        /// first used.
        /// </summary>
        private static readonly IThumbnailService thumbnailService = Services.Helper.ServiceLocator().GetService<IThumbnailService>();

        /// <summary>
        /// Zero when there is no metadata or when DataSize is null.
        /// </summary>
        public long Size
        {
            get { return (dopItem.HasMetadata) ? ((IDopMetadataHolder)DopItem.Source).Metadata.DataSize ?? 0 : 0; }
        }

        public ThumbnailStatus ThumbnailStatus
        {
            get { return thumbnailStatus; }
        }

        /// <summary>
        /// Any status value without a case here throws ArgumentOutOfRangeException.
        /// </summary>
        public string ThumbnailAltText
        {
            get
            {
                switch (thumbnailStatus)
                {
                    case ThumbnailStatus.Error:
                        return Resources.ThumbLoadError_Txt;

                    case ThumbnailStatus.NotLoaded:
                    case ThumbnailStatus.Loading:
                        return Resources.Loading_Txt;

                    case ThumbnailStatus.Missing:
                        return Resources.Missing_Txt;
                    case ThumbnailStatus.Loaded:
                        return Resources.Loading_Txt;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// An Error status gives no image, so the view can fall back to ThumbnailAltText. The other
        /// known statuses return whatever bitmap the thumbnail holds, or null when there is no
        /// thumbnail.
        /// </summary>
        public ImageSource Thumbnail
        {
            get
            {
                switch (thumbnailStatus)
                {
                    case ThumbnailStatus.Error:
                        return null;

                    case ThumbnailStatus.NotLoaded:
                    case ThumbnailStatus.Loading:
                    case ThumbnailStatus.Loaded:
                    case ThumbnailStatus.Missing:
                        return thumbnail != null ? thumbnail.ThumbnailBitmap : null;
                        
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The rotation stored on the item. DisplayRotation is the value derived from this one and
        /// the loaded thumbnail.
        /// </summary>
        public ImageRotation UserRotation
        {
            get { return dopItem.Rotation; }
        }

        /// <summary>
        /// Zero when there is no source or the source has no item list.
        /// </summary>
        public uint VirtualCopiesCount
        {
            get
            {
                if (DopItem != null && DopItem.Source != null && DopItem.Source.Items != null)
                {
                    // The count is that of the input items of the source, read under the database
                    // read lock (the item handler keeps no cached count).
                    uint nbvirtual;
                    using (DOPDB.Instance.Lock(DbLockMode.Read))
                    {
                        nbvirtual = (uint)DopItem.Source.Items.OfType<IDopInputItem>().Count();
                    }
                    return nbvirtual;
                }
                return 0;
            }
        }

        /// <summary>
        /// The position is 1-based. Three input items created at t1 &lt; t2 &lt; t3 give index 2
        /// for the item created at t2; without a source or an item list the index is 0.
        /// </summary>
        public uint VirtualCopyIndex
        {
            get
            {
                if (DopItem != null && DopItem.Source != null && DopItem.Source.Items != null)
                {
                    // The index ranks the source's input items by CreationDate, oldest first (the
                    // item handler keeps no cached index).
                    long index;
                    // The read lock keeps the database from changing the source's item list while
                    // it is enumerated; disposing it releases the lock even if the query throws.
                    using (DOPDB.Instance.Lock(DbLockMode.Read))
                    {
                        index =
                            DopItem.Source.Items.OfType<IDopInputItem>().OrderBy(i => i.CreationDate).ToList().IndexOf((IDopInputItem)DopItem);
                    }
                    // If this item is not among the input items, IndexOf returns -1. In an
                    // unchecked context the cast and the addition then wrap the result to 0.
                    return (uint)index + 1;
                }
                return 0;
            }
        }

        public bool WaitingStatus
        {
            get { return DopItem.ProcessingStatus == BatchStatus.ProcessWaiting; }
        }

        /// <summary>
        /// Detaches everything the constructor and OnSourceChanged attached, so the item, its
        /// source and the thumbnail stop calling into this view model.
        /// </summary>
        public override void Cleanup()
        {
            var handleableItem = dopItem as IHasThumbnail;
            if (handleableItem != null && thumbnail != null)
            {
                thumbnail.BitmapChanged -= ThumbnailChanged;
                thumbnail.BitmapStatusChanged -= ThumbnailStatusChanged;
                thumbnailService.CancelThumbnail(thumbnail);
                // The status is reset after cancelling, so a later read no longer reports a load
                // that has been abandoned.
                thumbnailStatus = ThumbnailStatus.NotLoaded;
            }

            dopItem.SourceChanged -= OnSourceChanged;
            // This is the current source, which is the one the constructor or the last
            // OnSourceChanged call hooked.
            var source = dopItem.Source;
            if (source != null)
            {
                source.AvailabilityChanged -= OnSourceAvailabilityChanged;
                source.SourceItemsChanged -= SourceItemsChanged;

                var metadataHolder = source as IDopMetadataHolder;
                if (metadataHolder != null)
                    metadataHolder.MetadataChanged -= DopItemMetadataChanged;

                var singleSource = source as IDopSingleSource;
                if (singleSource != null)
                {
                    singleSource.Unsubscribe(SourceCafIdChanged, s => s.CafId);
                    singleSource.CafStatusChanged -= AmbiguityStatusChanged;
                }
            }

            dopItem.PropertyChanged -= ForwardDopItemChanges;
        }

        /// <summary>
        /// Any status without a case keeps the default "no to process" text. ReadyToProcess and
        /// ProcessWaiting share the same text.
        /// </summary>
        private static string BatchStatusToToolTipConverter(BatchStatus status)
        {
            var res = Resources.BatchNoToProcess;
            switch (status)
            {
                case BatchStatus.CannotProcess:
                    res = Resources.BatchNoToProcess;
                    break;
                case BatchStatus.ReadyToProcess:
                    res = Resources.ProcessingToProcess;
                    break;
                case BatchStatus.Processing:
                    res = Resources.BatchProcessing;
                    break;
                case BatchStatus.ProcessDone:
                    res = Resources.BatchProcessed;
                    break;
                case BatchStatus.ProcessError:
                    res = Resources.BatchError_Generic;
                    break;
                case BatchStatus.ProcessSkipped:
                    res = Resources.BatchError_Skip;
                    break;
                case BatchStatus.ProcessOutOfDate:
                    res = Resources.TipProcessingProcessedToUpdate;
                    break;
                case BatchStatus.ProcessWaiting:
                    res = Resources.ProcessingToProcess;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Values of one second or more are printed as they are, so 2.5 gives "2.5 s". Shorter
        /// values are shown as a rounded reciprocal, so 0.004 gives "1/250 s" and 0.3 gives "1/3
        /// s".
        /// </summary>
        private static string FormatExposureTime(double exposure)
        {
            return exposure >= 1 ? String.Format("{0} s", exposure) : String.Format("1/{0} s", Math.Round(1/exposure));
        }
 
        private bool CanExpandCollapseGroupExecuted(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Renaming applies only to items backed by a file.
        /// </summary>
        private bool CanRename(object parameter)
        {
            return DopItem.Source is IDopFileSource;
        }

        /// <summary>
        /// CannotProcessReasonToolTip, ProcessingStatus and ModuleStatus are refreshed here,
        /// because UpdateModuleStatus reads the metadata's IsBodyAllowed.
        /// </summary>
        private void DopItemMetadataChanged(IDOPMetadata metadata)
        {
            RaisePropertyChanged(() => CannotProcessReasonToolTip);
            RaisePropertyChanged(() => ProcessingStatus);
            UpdateModuleStatus();
        }

        private bool CanDownloadCafCommandExecuted(object obj)
        {
            return ModuleStatus == ModuleStatus.NoCafButAvailable;
        }

        /// <summary>
        /// Opens the module installer for this single item. It stops when no id list can be built,
        /// when either list is empty, or when no installer is returned.
        /// </summary>
        private void DownloadCafCommandExecuted(object obj)
        {
            ICollection<BodyType> bodies;
            ICollection<string> cafids;

            if (!ModuleInstaller.BuildCafIdList(new List<IDopItem>{DopItem}, out bodies, out cafids))
                return;

            // just to be sure we found missing ids
            if (bodies.Count > 0 && cafids.Count > 0)
            {
                ModuleInstaller installer = ModuleInstaller.BuildModuleInstaller(new List<IDopItem>{DopItem}, bodies, cafids, CafInstallOrigin.Filmstrip);
                if (installer != null)
                {
                    // When the command parameter is a Window, it becomes the owner of the modal
                    // dialog.
                    Window ownerWindow = obj as Window;
                    if (ownerWindow != null)
                        installer.Owner = ownerWindow;

                    installer.ShowDialog();
                }
            }
        }

        private void CafAmbiguityCommandExecuted(object obj)
        {
            AmbiguityHelper.OpenModuleAmbiguityUI(DopItem);
        }

        private bool CanCafAmbiguityCommandExecuted(object obj)
        {
            // The false argument is passed through to AmbiguityHelper as it stands.
            return AmbiguityHelper.HasAmbiguities(DopItem, false);
        }
        
        private void ExpandCollapseGroupExecute(object parameter)
        {
            if (Group != null)
            {
                Group.IsExpanded = !Group.IsExpanded;
            }
        }

        /// <summary>
        /// Raised after a source swap for every property that reads the source or the item. Module
        /// status is left to UpdateModuleStatus.
        /// </summary>
        private void RaiseAllChanges()
        {
            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => OutputFileSource);
            RaisePropertyChanged(() => IsBeingProcessed);
            RaisePropertyChanged(() => ProcessingStatus);
            RaisePropertyChanged(() => BatchStatusToolTip);
            RaisePropertyChanged(() => Rank);
            RaisePropertyChanged(() => UserRotation);
            RaisePropertyChanged(() => DisplayRotation);
            RaisePropertyChanged(() => ShouldProcess);
            RaisePropertyChanged(() => CannotProcessReasonToolTip);

            RaisePropertyChanged(() => VirtualCopiesCount);
            RaisePropertyChanged(() => VirtualCopyIndex);
            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => FullPath);
            RaisePropertyChanged(() => IsRawToolTip);
            RaisePropertyChanged(() => CameraToolTip);
            RaisePropertyChanged(() => DimensionToolTip);
            RaisePropertyChanged(() => ShotDateToolTip);
            RaisePropertyChanged(() => IsoToolTip);
            RaisePropertyChanged(() => ExposureTimeToolTip);
            RaisePropertyChanged(() => FlashToolTip);
            RaisePropertyChanged(() => Lens);
            RaisePropertyChanged(() => FocalLengthToolTip);
            RaisePropertyChanged(() => ApertureToolTip);
        }

        /// <summary>
        /// Maps the item's property names to the view-model properties that read them; any other
        /// name is ignored. A rotation change raises both rotations, and a status change raises all
        /// three status views.
        /// </summary>
        private void ForwardDopItemChanges(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    RaisePropertyChanged(() => Name);
                    break;
                case "OutputItems":
                    RaisePropertyChanged(() => OutputFileSource);
                    break;
                case "ProcessingStatus":
                    RaisePropertyChanged(() => IsBeingProcessed);
                    RaisePropertyChanged(() => ProcessingStatus);
                    RaisePropertyChanged(() => BatchStatusToolTip);
                    break;
                case "Rank":
                    RaisePropertyChanged(() => Rank);
                    break;
                case "Rotation":
                    RaisePropertyChanged(() => UserRotation);
                    RaisePropertyChanged(() => DisplayRotation);
                    break;
                case "ShouldProcess":
                    RaisePropertyChanged(() => ShouldProcess);
                    break;
                case "CannotProcessReason":
                    RaisePropertyChanged(() => CannotProcessReasonToolTip);
                    break;
            }
        }

        /// <summary>
        /// The parameter is the new base name, and the extension is kept from the current name.
        /// Parameter "beach" with the name "IMG_1.CR2" gives "beach.CR2".
        /// </summary>
        private void RenameExecute(object parameter)
        {
            var source = DopItem.Source as IDopFileSource;
            if (source != null)
            {
                string name = string.Format("{0}{1}", parameter, Path.GetExtension(DopItem.Name));
                // An invalid name only shows an error that lists the forbidden characters; nothing
                // is renamed.
                if (!PathHelper.IsValidFileName(name))
                {
                    string message =
                        string.Format("{0}\n{1}",
                                      Resources.EditingError_RenameInvalidCharacters,
                                      "\\ / : * ? \" < > |"); // don't localize
                    LandeZaMessageBox.Show(
                        message,
                        Resources.Error,
                        LandeZaMessageBoxButton.Ok,
                        LandeZaMessageBoxImage.Error);

                    return;
                }

                // The cast needs the registered IEditingService to be an EditingService; any other
                // implementation throws InvalidCastException here.
                var editingService =
                    (EditingService)Services.Helper.ServiceLocator().GetService<IEditingService>();
                editingService.RenameItem(source, name);
            }
        }

        /// <summary>
        /// Mirrors added or removed input items of this item's source into the current editable
        /// list, then refreshes the copy count and index.
        /// </summary>
        private void SourceItemsChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Add)
            {
                // Additions are mirrored only into editable lists that are not project lists, and
                // only when the element is an input item.
                if (selectionManager.CurrentList is IEditableDopList && !(selectionManager.CurrentList is IDopProjectList) && e.Element is IDopInputItem)
                {
                    ((IEditableDopList) selectionManager.CurrentList).AddItem((IDopItem) e.Element);
                }
                // Raises both copy properties together after an addition.
                RaisePropertyChanged(() => VirtualCopiesCount, ()=>VirtualCopyIndex);
            }
            else if (e.Action == CollectionChangeAction.Remove)
            {
                // Removals also apply to project lists. An input item whose reason is
                // IncompatibleRootType is neither announced as deleted nor removed from the list.
                if (e.Element is IDopInputItem && selectionManager.CurrentList is IEditableDopList && 
                    ((IDopInputItem) e.Element).CannotProcessReason != CannotProcessReason.IncompatibleRootType)
                {
                    ((IDopItem) e.Element).RaiseItemDeleted();
                    ((IEditableDopList) selectionManager.CurrentList).RemoveItem((IDopItem) e.Element);
                }
                // Reading VirtualCopyIndex takes the read lock and runs the query. When this view
                // model's own item has been removed, the index is 0 and nothing is raised.
                if (VirtualCopyIndex > 0)
                    RaisePropertyChanged(() => VirtualCopiesCount, () => VirtualCopyIndex);
            }
        }

        /// <summary>
        /// The thumbnail's status changed (loading, loaded, missing, error): the alternate text,
        /// the image and the rotation depend on it.
        /// </summary>
        private void ThumbnailStatusChanged(IThumbnail changedThumbnail)
        {
            // The cached status is updated before the raises, so the getters read the new value.
            thumbnailStatus = changedThumbnail.Status;
            RaisePropertyChanged(() => ThumbnailAltText);
            ThumbnailChanged(changedThumbnail);
        }

        /// <summary>
        /// Also raised for pure bitmap changes, since the image and DisplayRotation depend on the
        /// bitmap.
        /// </summary>
        private void ThumbnailChanged(IThumbnail newThumbnail)
        {
            RaisePropertyChanged(() => ThumbnailStatus);
            RaisePropertyChanged(() => Thumbnail);
            RaisePropertyChanged(() => DisplayRotation);
        }

        /// <summary>
        /// Status table for a single source whose body is allowed. With an installed CAF, an
        /// ambiguity gives CafAmbiguityResolved and no ambiguity gives CafLoadStatusOk. Without an
        /// installed CAF, an ambiguity gives CafAmbiguity, matching CAFs give NoCafButAvailable,
        /// and otherwise the status stays NoCaf.
        /// </summary>
        private void UpdateModuleStatus()
        {
            // Resetting first, through the setter, means every early return leaves NoCaf, and both
            // notices have already been raised.
            ModuleStatus = ModuleStatus.NoCaf;
            
            // Items that cannot be processed stay at NoCaf, whatever CAF state their source has.
            if (dopItem.ProcessingStatus == BatchStatus.CannotProcess)
                return;

            if (dopItem.Source != null && dopItem.Source is IDopSingleSource)
            {
                var singleSource = dopItem.Source as IDopSingleSource;
                // The single source is also read as a metadata holder, and the cast assumes it is
                // one.
                var holder = dopItem.Source as IDopMetadataHolder;

                // A body that is not allowed stays at NoCaf.
                if (!holder.Metadata.IsBodyAllowed)
                    return;

                if (singleSource.HasInstalledCaf)
                {
                    if (singleSource.HasCafAmbiguity)
                    {
                        ModuleStatus = ModuleStatus.CafAmbiguityResolved;
                    }
                    else
                    {
                        ModuleStatus = ModuleStatus.CafLoadStatusOk;
                    }
                }
                else if (singleSource.HasCafAmbiguity)
                {
                    ModuleStatus = ModuleStatus.CafAmbiguity;
                }
                else if (singleSource.HasMatchingCafs)
                {
                    ModuleStatus = ModuleStatus.NoCafButAvailable;
                }
                
            }
            // Raised again at the end, so the final state is announced even when it differs from
            // the reset value.
            RaisePropertyChanged(() => ModuleStatus);
            RaisePropertyChanged(() => ModuleToolTip);
        }

	    /// <summary>
	    /// Cancels the thumbnail request without detaching handlers or resetting the cached status,
	    /// so later thumbnail events still reach this view model.
	    /// </summary>
	    public void CancelThumbnailLoading()
	    {
            var handleableItem = dopItem as IHasThumbnail;
            if (handleableItem != null && thumbnail != null)
            {
                thumbnailService.CancelThumbnail(thumbnail);
            }
	    }
    }
}
