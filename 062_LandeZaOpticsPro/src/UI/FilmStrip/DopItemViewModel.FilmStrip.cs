using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;

namespace LandeZa.OpticsPro.UI.FilmStrip.ViewModels
{
    /// <summary>
    /// The film strip's side of the item view model: the view models the film strip builds for
    /// each item (context menu, export status, rating, module status), the per-item icon
    /// visibility the film strip preferences drive, the noise-removal state the Prime/High filters
    /// read and the keys the ISO and virtual-copy sorters sort on.
    /// </summary>
    public partial class DopItemViewModel
    {
        private readonly IDopList list;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly INoiseCorrectionHelper noiseCorrectionHelper;

        private bool isFileNameVisible;
        private bool isRatingVisible;
        private bool isShouldProcessVisible;
        private bool isDeleteButtonVisible;
        private bool isNoiseRemovalPrime;
        private bool isNoiseRemovalHigh;

        /// <summary>
        /// The film strip's and the property window's constructor; the context menu view model is
        /// null where the item shows no context menu (property window).
        /// </summary>
        public DopItemViewModel(IDopItem item, IDopList list, DopItemContextMenuViewModel contextMenuViewModel,
            ExportStatusViewModel exportStatusViewModel, RatingViewModel ratingViewModel, ModuleStatusViewModel moduleStatusViewModel,
            IDispatcherHelper dispatcherHelper, INoiseCorrectionHelper noiseCorrectionHelper,
            IBaseCommand shouldProcessYesCommand, IBaseCommand shouldProcessNoCommand, IBaseCommand shouldProcessMaybeCommand)
            : this(item)
        {
            this.list = list;
            this.dispatcherHelper = dispatcherHelper;
            this.noiseCorrectionHelper = noiseCorrectionHelper;
            ContextMenuViewModel = contextMenuViewModel;
            ExportStatusViewModel = exportStatusViewModel;
            RatingViewModel = ratingViewModel;
            ModuleStatusViewModel = moduleStatusViewModel;
            ShouldProcessYesCommand = shouldProcessYesCommand;
            ShouldProcessNoCommand = shouldProcessNoCommand;
            ShouldProcessMaybeCommand = shouldProcessMaybeCommand;
            UpdateNoiseRemovalState();
        }

        public IDopList List => list;

        public DopItemContextMenuViewModel ContextMenuViewModel { get; }

        public ExportStatusViewModel ExportStatusViewModel { get; }

        public RatingViewModel RatingViewModel { get; }

        public ModuleStatusViewModel ModuleStatusViewModel { get; }

        public IBaseCommand ShouldProcessYesCommand { get; }

        public IBaseCommand ShouldProcessNoCommand { get; }

        public IBaseCommand ShouldProcessMaybeCommand { get; }

        public bool IsFileNameVisible
        {
            get { return isFileNameVisible; }
            set
            {
                if (isFileNameVisible == value) return;
                isFileNameVisible = value;
                RaisePropertyChanged(() => IsFileNameVisible);
            }
        }

        public bool IsRatingVisible
        {
            get { return isRatingVisible; }
            set
            {
                if (isRatingVisible == value) return;
                isRatingVisible = value;
                RaisePropertyChanged(() => IsRatingVisible);
            }
        }

        public bool IsShouldProcessVisible
        {
            get { return isShouldProcessVisible; }
            set
            {
                if (isShouldProcessVisible == value) return;
                isShouldProcessVisible = value;
                RaisePropertyChanged(() => IsShouldProcessVisible);
            }
        }

        public bool IsDeleteButtonVisible
        {
            get { return isDeleteButtonVisible; }
            set
            {
                if (isDeleteButtonVisible == value) return;
                isDeleteButtonVisible = value;
                RaisePropertyChanged(() => IsDeleteButtonVisible);
            }
        }

        /// <summary>Noise removal set to Prime (and Prime activated), as the noise helper reads the item's settings.</summary>
        public bool IsNoiseRemovalPrime => isNoiseRemovalPrime;

        /// <summary>Noise removal set to High (or Prime without the Prime licence).</summary>
        public bool IsNoiseRemovalHigh => isNoiseRemovalHigh;

        /// <summary>Neither method is on.</summary>
        public bool IsNoiseRemovalDisabled => !isNoiseRemovalPrime && !isNoiseRemovalHigh;

        /// <summary>
        /// Reads the noise-removal method from the item's settings again (after a settings change
        /// or an activation change, which turns Prime into High).
        /// </summary>
        public void UpdateNoiseRemovalState()
        {
            var settings = dopItem.Settings;
            isNoiseRemovalPrime = noiseCorrectionHelper != null && settings != null && noiseCorrectionHelper.IsPrimeEnabled(settings);
            isNoiseRemovalHigh = noiseCorrectionHelper != null && settings != null && noiseCorrectionHelper.IsHighEnabled(settings);
            RaisePropertyChanged(() => IsNoiseRemovalPrime, () => IsNoiseRemovalHigh, () => IsNoiseRemovalDisabled);
        }

        /// <summary>The ISO the IsoSorter sorts on; null without metadata.</summary>
        public int? IsoSpeed
        {
            get
            {
                return dopItem.HasMetadata ? ((IDopMetadataHolder)dopItem.Source).Metadata.ISO : null;
            }
        }

        /// <summary>The virtual-copy index the VirtualCopySorter sorts on.</summary>
        public uint VirtualCopyIndexToSort => VirtualCopyIndex;

        /// <summary>
        /// Called by the virtual-copy update service (on its background queue) once the source's
        /// copies changed: the count and the indexes are read again.
        /// </summary>
        public void UpdateVirtualCopies()
        {
            RaisePropertyChanged(() => VirtualCopiesCount, () => VirtualCopyIndex, () => VirtualCopyIndexToSort);
        }
    }
}
