/*
 * Wraps one processing item as a list tile. It exposes the item's name, paths, thumbnail, virtual
 * copy numbering, batch status, module status and errors as bindable properties, and their getters
 * read the live item each time. The constructor subscribes to the item's progression and status
 * events and to the thumbnail service's callbacks. The handlers cache the thumbnail status and
 * raise property changes so the view reads the getters again. Status listening stops by itself
 * once the item is Processed or in Error, while Cleanup must be called to detach the thumbnail
 * callbacks and the progression handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Ambiguity;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.OctopusClient;
using LandeZa.OpticsPro.Properties;
using PelveNex.CorrectionEngine;
using PelveNex.Extensibility;
using PelveNex.LocalizationHelpers;
using PelveNex.UI;
using Solvanex.UI.Commands;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.Processing
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Represents a visual tile to display a photo in a list.
    /// </summary>
    public class ProcessingItemViewModel : ViewModelBase
    {
        private readonly IProcessingItem item;
        private readonly ObservableCollection<Exception> errors = new ObservableCollection<Exception>();
        private readonly ICommand downloadCafCommand;
        private readonly ICommand cafAmbiguityCommand;
        /// <summary>
        /// The static field is shared by every instance and resolved once, when the type is first
        /// initialized, so all tiles register with the same thumbnail service.
        /// </summary>
        private static readonly IThumbnailService thumbnailService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IThumbnailService>();
        /// <summary>
        /// Holds a cached copy of the thumbnail status, seeded in the constructor and replaced by
        /// the thumbnail callbacks. Thumbnail, ThumbnailAltText and DisplayRotation switch on this
        /// field, not on the live thumbnail.
        /// </summary>
        private ThumbnailStatus thumbnailStatus;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingItemViewModel"/> class.
        /// </summary>
        /// <param name="item">The processing item.</param>
        public ProcessingItemViewModel(IProcessingItem item)
        {
            // A null item is rejected before any subscription is made, so later members
            // dereference item without checking it.
            if (item == null) throw new NullReferenceException("ProcessingItemViewModel : item is null");
            // Records when the view model was created, so sorting on Sorter orders tiles by the
            // time they were added.
            Sorter = DateTime.Now;
            // The commands are built before item is assigned, which is fine because their
            // predicates only read item when the command is queried.
            downloadCafCommand = new RelayCommand(DownloadCafCommandExecuted, CanDownloadCafCommandExecuted);
            cafAmbiguityCommand = new RelayCommand(CafAmbiguityCommandExecuted, CanCafAmbiguityCommandExecuted);
            this.item = item;
            this.item.ProcessingItemProgressionChanged += ItemProcessingItemProgressionChanged;
            this.item.ProcessingItemStatusChanged += ItemProcessingItemStatusChanged;
            // DopItem must implement IHasThumbnail or the cast throws. The status is read before
            // the callbacks are registered, so the tile starts from the thumbnail's current state.
            thumbnailStatus = ((IHasThumbnail)this.item.DopItem).Thumbnail.Status;
            thumbnailService.RegisterThumbnailChanged((IHasThumbnail)this.item.DopItem, OnThumbnailChanged);
            thumbnailService.RegisterThumbnailStatusChanged((IHasThumbnail)this.item.DopItem, OnThumbnailStatusChanged);
        }

        /// <summary>
        /// Retrieves the item.
        /// </summary>
        /// <value>The item.</value>
        public IProcessingItem ProcessingItem { get { return item; } }

        /// <summary>
        /// Gets the directory of the file if any.
        /// If no file available, returns an empty string.
        /// </summary>
        /// <value>The directory.</value>
        public string FullPath
        {
            get
            {
                // A directory is returned only for a file source with a non-empty path. For
                // example, a path of C:\a\b.jpg gives C:\a, and any other source gives the empty
                // string.
                if (ProcessingItem.DopItem != null && ProcessingItem.DopItem.Source is IDopFileSource
                    && !string.IsNullOrEmpty(((IDopFileSource)ProcessingItem.DopItem.Source).FullPath))
                {
                    return Path.GetDirectoryName(((IDopFileSource)ProcessingItem.DopItem.Source).FullPath);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the sorter (used as key to sort items in UI).
        /// </summary>
        public DateTime Sorter { get; private set; }

        #region properties for UI

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return item.Name; }
        }

        /// <summary>
        /// Gets the cannot process reason tool tip.
        /// </summary>
        /// <value>The cannot process reason tool tip.</value>
        public string CannotProcessReasonToolTip
        {
            get
            {
                // When metadata exists, the reason comes from it, and metadata without a reason
                // falls through to the empty string. Only when there is no metadata is file
                // existence checked.
                if(item.DopItem.HasMetadata)
                {
                    var metadata = ((IDopMetadataHolder)item.DopItem.Source).Metadata;
                        if (metadata.CannotProcessReason != null)
                        {
                            // The reason value is turned into its localized description, with ", "
                            // passed as the separator.
                            return LocalizedEnumConverter.GetEnumDescription(metadata.CannotProcessReason.Value, ", ");
                        }
                }
                else if(!File.Exists(((object)item.DopItem.Source as IDopFileSource).FullPath))
                {
                    return LocalizedEnumConverter.GetEnumDescription(CannotProcessReason.FILE_NOT_FOUND, ", ");
                }       
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the file names of the output of this item.
        /// </summary>
        /// <value>
        /// The file names.
        /// </value>
        public string OutputFileNames
        {
            get
            {
                // Returns one full path per output item, joined by new lines, or the empty string
                // when there are no outputs. The view is told to reread it on every status change.
                var files = ((object)item.DopItem as IDopInputItem).OutputItems.Select(o => (((IDopItem)o).Source as IDopFileSource).FullPath);
                return string.Join(Environment.NewLine, files);
            }
        }

        /// <summary>
        /// Gets the full path of the input item.
        /// </summary>
        /// <value>
        /// The full path of the input.
        /// </value>
        public string InputFileName
        {
            get { return (item.DopItem.Source as IDopFileSource).FullPath; }
        }

        /// <summary>
        /// Gets the thumbnail alternative text.
        /// </summary>
        public string ThumbnailAltText
        {
            get
            {
                // Error and Missing have their own text, while None, Loading and Ok all map to the
                // loading text. Any other enum value throws.
                switch (thumbnailStatus)
                {
                    case ThumbnailStatus.Error:
                        return Properties.Resources.ThumbLoadError_Txt;
                    case ThumbnailStatus.None:
                    case ThumbnailStatus.Loading:
                        return LandeZa.OpticsPro.Properties.Resources.Loading_Txt;
                    case ThumbnailStatus.Missing:
                        return Properties.Resources.Missing_Txt;
                    case ThumbnailStatus.Ok:
                        return Properties.Resources.Loading_Txt;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Gets the thumbnail from the underlying DOP item.
        /// </summary>
        public ImageSource Thumbnail
        {
            // use Async property to notify the gui when the image is changed
            get
            {
                // Only Error yields no image. Every other known status returns the thumbnail's
                // asynchronous bitmap, so the view gets whatever that bitmap currently holds.
                switch (thumbnailStatus)
                {
                    case ThumbnailStatus.Error:
                        return null;
                    case ThumbnailStatus.None:
                    case ThumbnailStatus.Loading:
                    case ThumbnailStatus.Ok:
                    case ThumbnailStatus.Missing:
                        var imageSource = ((IHasThumbnail) item.DopItem).Thumbnail.ThumbnailBitmapAsynchronous;
                        return imageSource;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Gets the virtual copies count.
        /// </summary>
        public uint VirtualCopiesCount
        {
            get
            {
                // Counts the input items under the same source, which are this item and its
                // virtual copies. It returns 0 when the item, its source or the source's items are
                // null.
                if (item.DopItem != null && item.DopItem.Source != null && item.DopItem.Source.Items != null)
                {
                    return (uint)item.DopItem.Source.Items.OfType<IDopInputItem>().Count();
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the virtual copy index.
        /// </summary>
        public uint VirtualCopyIndex
        {
            get
            {
                if (item.DopItem != null && item.DopItem.Source != null && item.DopItem.Source.Items != null)
                {
                    // This is the 1-based position of this item among the source's input items,
                    // ordered by creation date. For example, copies created at t1 < t2 < t3 with
                    // this item at t2 give 2. If the item is not found, IndexOf gives -1, so the
                    // result is 0.
                    return
                       (uint)(item.DopItem.Source.Items
                            .OfType<IDopInputItem>()
                            .OrderBy(i => ((IDopItem)i).CreationDate).ToList()
                            .IndexOf((IDopInputItem)(object)item.DopItem) + 1);
                }
                return 0;
            }
        }

        /// <summary>
        /// Interrupted maps to Retry, and any status not listed here, such as one still waiting,
        /// maps to Ready.
        /// </summary>
        public BatchStatus ProcessingStatus
        {
            get
            {
                switch (item.Status)
                {
                    case ProcessingItemStatus.Error:
                        return BatchStatus.Error;
                    case ProcessingItemStatus.Processed:
                        return BatchStatus.Done;
                    case ProcessingItemStatus.Processing:
                        return BatchStatus.Processing;
                    case ProcessingItemStatus.Interrupted:
                        return BatchStatus.Retry;
                    default:
                        return BatchStatus.Ready;
                }
            }
        }

        /// <summary>
        /// Gets the rendering progression.
        /// </summary>
        public uint Progression { get { return item.Progression; } }

        /// <summary>
        /// Gets the module status.
        /// </summary>
        public ModuleStatus ModuleStatus
        {
            get
            {
                // Ok is the default, and it stays Ok for a source that is not a single source or
                // whose metadata disallows the body. With a module installed, an ambiguity gives
                // InstalledForced, otherwise InstalledNotUsed. With none installed, an ambiguity
                // gives Forced, matching modules give Missing, and otherwise the result stays Ok.
                var result = ModuleStatus.Ok;
                var database = item.DopItem.Source as IDopSingleSource;
                if(database != null)
                {
                    if (((IDopMetadataHolder)database).Metadata != null && !((IDopMetadataHolder)database).Metadata.IsBodyAllowed)
                    {
                        return result;
                    }

                    if (database.HasInstalledCaf)
                    {
                        result = database.HasCafAmbiguity ? ModuleStatus.InstalledForced : ModuleStatus.InstalledNotUsed;
                    }
                    else
                    {
                        if (database.HasCafAmbiguity)
                            result = ModuleStatus.Forced;
                        else if (database.HasMatchingCafs)
                            result = ModuleStatus.Missing;
                    }
                    
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the errors.
        /// </summary>
        public string Errors
        {
            // Each error contributes only its message, one per line, and a null list yields the
            // empty string.
            get { return item.Errors == null ? string.Empty : string.Join("\n", item.Errors.Select(e => e.Message)); }
        }

        public ImageRotation DisplayRotation
        {
            get
            {
                // The rotation is computed only once the thumbnail is Ok; before that the tile
                // shows it unrotated.
                return thumbnailStatus == ThumbnailStatus.Ok ? RotationHelper.ComputeDisplayRotation(item.DopItem) : ImageRotation.ROTATION_0;
            }
        }

        /// <summary>
        /// Gets a command to download cafs.
        /// </summary>
        public ICommand DownloadCafCommand
        {
            get { return downloadCafCommand; }
        }

        /// <summary>
        /// Gets a command to open the ambiguity window.
        /// </summary>
        public ICommand CafAmbiguityCommand
        {
            get { return cafAmbiguityCommand; }
        }

        /// <summary>
        /// Releases the unmanaged resources used by this class and optionally releases the managed resources.
        /// </summary>
        /// <seealso cref="PelveNex.ViewModel.ViewModelBase.Cleanup"/>
        public override void Cleanup()
        {
            // The status handler is detached through StopListening, then the thumbnail callbacks
            // are unregistered with the same item and delegates used in the constructor, and the
            // progression handler is removed last.
            base.Cleanup();
            StopListening();
            thumbnailService.UnRegisterThumbnailChanged((IHasThumbnail)item.DopItem, OnThumbnailChanged);
            thumbnailService.UnRegisterThumbnailStatusChanged((IHasThumbnail)item.DopItem, OnThumbnailStatusChanged);
            item.ProcessingItemProgressionChanged -= ItemProcessingItemProgressionChanged;

        }

        #endregion

        /// <summary>
        /// Gets the inner processing item.
        /// </summary>
        /// <returns></returns>
        public IProcessingItem GetProcessingItem()
        {
            return item;
        }

        /// <summary>
        /// Stops listening for events from the underlying item
        /// </summary>
        internal void StopListening()
        {
            // Only the status handler is detached here; progression and thumbnail notifications
            // keep arriving until Cleanup.
            item.ProcessingItemStatusChanged -= ItemProcessingItemStatusChanged;
        }

        /// <summary>
        /// Updates the error list.
        /// </summary>
        [Conditional("TESTS")]
        [Obsolete("Unit tests only")]
        internal void UpdateErrorList()
        {
            // Because of the Conditional attribute, calls to this method are dropped unless TESTS
            // is defined. Each item error that is not already in the local collection is appended
            // once.
            foreach(var e in item.Errors)
            {
                if (!errors.Contains(e))
                {
                    errors.Add(e);
                }
            }
        }

        /// <summary>
        /// Gets the list of renderingengine exception.
        /// </summary>
        /// <value>
        /// The errors list.
        /// </value>
        [Obsolete("Unit tests only")]
        internal IEnumerable<Exception> ErrorsList { get { return errors; } }

        private void ItemProcessingItemStatusChanged(IProcessingItem sender, ProcessingItemStatus status)
        {
            // A status change can alter the errors, the mapped batch status and the output files,
            // so all three are refreshed.
            RaisePropertyChanged(() => Errors);
            RaisePropertyChanged(() => ProcessingStatus);
            RaisePropertyChanged(() => OutputFileNames);

            // Processed and Error end status listening. Interrupted keeps it, so a retried item
            // still updates its tile.
            if (status == ProcessingItemStatus.Processed || status == ProcessingItemStatus.Error)
            {
                StopListening();
            }
        }

        private void ItemProcessingItemProgressionChanged(IProcessingItem sender)
        {
            // Only Progression depends on this event, so only it is raised.
            RaisePropertyChanged(() => Progression);
        }

        private void OnThumbnailStatusChanged(IThumbnail thumbnail)
        {

            // Once the item is Done, a Missing status is ignored, which keeps the previous status
            // and image. Any other change updates the cache and refreshes the image and rotation.
            if (ProcessingStatus != BatchStatus.Done || thumbnail.Status != ThumbnailStatus.Missing)
            {
                thumbnailStatus = thumbnail.Status;
                RaisePropertyChanged(() => Thumbnail);
                RaisePropertyChanged(() => DisplayRotation);
            }
        }

        private void OnThumbnailChanged(IThumbnail thumbnail)
        {
            // Applies the same rule as the status callback, so a content change and a status
            // change update the tile the same way.
            if (ProcessingStatus != BatchStatus.Done || thumbnail.Status != ThumbnailStatus.Missing)
            {
                thumbnailStatus = thumbnail.Status;
                RaisePropertyChanged(() => Thumbnail);
                RaisePropertyChanged(() => DisplayRotation);
            }
        }

        private bool CanDownloadCafCommandExecuted(object obj)
        {
            // Downloading is offered only in the Missing case, where no module is installed, there
            // is no ambiguity and matching modules exist.
            return ModuleStatus == ModuleStatus.Missing;
        }

        private void DownloadCafCommandExecuted(object obj)
        {
            ICollection<BodyType> bodyTypes;
            ICollection<string> uuids;
            // Builds the identifier lists for this single item and stops if that fails. The
            // installer dialog is shown only when both lists are non-empty and an installer was
            // actually built.
            if (!ModuleInstaller.BuildCAFIdList(new List<IDopItem> { item.DopItem }, out bodyTypes, out uuids))
            {
                return;
            }
            if (bodyTypes.Count > 0 && uuids.Count > 0)
            {
                var installer = ModuleInstaller.BuildModuleInstaller(bodyTypes, uuids, false);
                if (installer != null)
                    installer.ShowDialog();
            }
        }

        private void CafAmbiguityCommandExecuted(object obj)
        {
            AmbiguityHelper.OpenModuleAmbiguityUI(item.DopItem);
        }

        private bool CanCafAmbiguityCommandExecuted(object obj)
        {
            // The ambiguity window can be opened only while the helper reports ambiguities for
            // this item, called with false as its second argument.
            return AmbiguityHelper.HasAmbiguities(item.DopItem, false);
        }

        public void CancelThumbnailLoading()
        {
            // Asks the shared service to cancel this item's pending thumbnail load, and skips the
            // call when there is no item to cancel.
            IHasThumbnail dopItem = item.DopItem;
            if (dopItem != null)
            {
                thumbnailService.CancelThumbnail(dopItem);
            }
        }
    }
};
