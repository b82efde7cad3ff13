/*
 * Toolbar view model that shows the current source image's name, path, format, virtual-copy state,
 * rating and pick/reject flag, and turns toolbar commands into changes on that image's metadata.
 * The constructor reads the provider's current image, then subscribes to SourceImageChanged. Each
 * change runs UpdateImageProperties, which moves the Changed handlers from the old rating and
 * should-process metadata objects to the new ones and re-raises the bound properties. Rating and
 * flag commands write through the Rating and ShouldProcess setters and then run ShowToolbarCommand
 * if one is set. Cleanup drops the provider subscription and the metadata handlers.
 */
namespace Solvanex.Preview.Viewer.Layers.Toolbar
{
    using System;
    using System.IO;
    using Solvanex.Interfaces.Image.Metadata;
    using Solvanex.Mvvm.Commands;
    using Solvanex.Preview.Viewer.ExifItems;
    using Solvanex.Viewer.Interfaces.Helpers;
    using Solvanex.Viewer.Interfaces.Image;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Commands;
    using LandeZa.OpticsPro.Interfaces.Image.Metadata;
    using PostSharp.Patterns.Contracts;
    using GalaSoft.MvvmLight;
    using System.Windows.Input;

    public class ToolbarControlViewModel : ExpandablePanelViewModel
    {
        private readonly ISourceImageProvider sourceImageProvider;
        /// <summary>
        /// Executed by the AndGoToNextImage commands before the new pick/reject value is stored.
        /// </summary>
        private readonly IBaseCommand nextImageCommand;

        /// <summary>
        /// Rating metadata of the current image, or null when there is no image or the image
        /// supplies none; UpdateRating moves the Changed subscription onto it.
        /// </summary>
        private IRating rating;

        /// <summary>
        /// Pick/reject metadata of the current image, or null; it is handled the same way as the
        /// rating field, through UpdateShouldProcess.
        /// </summary>
        private IShouldProcess shouldProcess;

        public ToolbarControlViewModel(
            [NotNull] ISourceImageProvider sourceImageProvider,
            [NotNull] IBaseCommand nextImageCommand)
            : base(Properties.Settings.Default, WidgetsVisibility.BottomBarContainer)
        {
            this.sourceImageProvider = sourceImageProvider;
            this.nextImageCommand = nextImageCommand;

            // Each command ignores its parameter. The numbered commands set a fixed rating, while
            // Decrease and Increase step by one within 0..5.
            this.Rating0Command = new RelayCommand(x => ChangeRating(Rating.Nothing));
            this.Rating1Command = new RelayCommand(x => ChangeRating(Rating.Rating1));
            this.Rating2Command = new RelayCommand(x => ChangeRating(Rating.Rating2));
            this.Rating3Command = new RelayCommand(x => ChangeRating(Rating.Rating3));
            this.Rating4Command = new RelayCommand(x => ChangeRating(Rating.Rating4));
            this.Rating5Command = new RelayCommand(x => ChangeRating(Rating.Rating5));
            this.DecreaseRatingCommand = new RelayCommand(x => ShiftRating(-1));
            this.IncreaseRatingCommand = new RelayCommand(x => ShiftRating(1));

            // Pick, untag and reject go through the toggling ShouldProcess setter; the AndGoToNext
            // variants write the value directly.
            this.PickImageCommand = new RelayCommand(x => ChangeShouldProcess(LandeZa.OpticsPro.Interfaces.ShouldProcess.Yes));
            this.UntagImageCommand = new RelayCommand(x => ChangeShouldProcess(LandeZa.OpticsPro.Interfaces.ShouldProcess.Maybe));
            this.RejectImageCommand = new RelayCommand(x => ChangeShouldProcess(LandeZa.OpticsPro.Interfaces.ShouldProcess.No));
            this.PickAndGoToNextImageCommand = new RelayCommand(x => ChangeShouldProcessAndGoToNextImage(LandeZa.OpticsPro.Interfaces.ShouldProcess.Yes));
            this.UntagAndGoToNextImageCommand = new RelayCommand(x => ChangeShouldProcessAndGoToNextImage(LandeZa.OpticsPro.Interfaces.ShouldProcess.Maybe));
            this.RejectAndGoToNextImageCommand = new RelayCommand(x => ChangeShouldProcessAndGoToNextImage(LandeZa.OpticsPro.Interfaces.ShouldProcess.No));
            // Loads the image already present at construction, because the handler registered next
            // only sees later changes.
            this.UpdateImageProperties(this.sourceImageProvider.SourceImage);

            this.RegisterEvents();
        }

        /// <summary>
        /// Unsubscribes from the provider first. Passing null then detaches the rating and
        /// should-process handlers and resets the name, path and virtual-copy values.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.UnregisterEvents();
            this.UpdateImageProperties(null);
        }

        /// <summary>
        /// Computed from the provider on each read; UpdateImageProperties raises its notification
        /// whenever the image changes.
        /// </summary>
        public bool HasImageAvailable => this.sourceImageProvider.SourceImage != null;

        public bool IsVirtualCopy { get; private set; }

        public object ImageFormat { get; set; }

        public string ImageName { get; private set; }

        public string ImagePathTooltip { get; private set; }

        /// <summary>
        /// True only when rating metadata exists and reports HasDopRating; false when there is no
        /// image.
        /// </summary>
        public bool HasSolvanexRatings => this.rating != null && this.rating.HasDopRating;

        public Rating Rating
        {
            // No image, or a rating whose Current is null, reads as Rating.Nothing. The setter is
            // ignored when there is no image and raises no notification itself; bindings update
            // through OnRatingChanged on the metadata's Changed event.
            get => this.rating == null ? Rating.Nothing : this.rating.Current ?? Rating.Nothing;
            set
            {
                if (this.rating != null)
                {
                    this.rating.Current = value;
                }
            }
        }

        public string RatingTypeDisplayName
        {
            // Null when HasDopRating is set, when the rating is Nothing, or when there is no
            // image. Otherwise it returns the XMP label before the EXIF one if both flags are set,
            // and null if neither is set.
            get
            {
                if (this.rating != null)
                {
                    if (this.rating.HasDopRating || this.Rating == Rating.Nothing)
                    {
                        return null;
                    }

                    if (this.rating.HasXmpRating)
                    {
                        return Solvanex.Preview.Viewer.Properties.Resources.Xmp;
                    }

                    if (this.rating.HasExifRating)
                    {
                        return Solvanex.Preview.Viewer.Properties.Resources.Exif;
                    }
                }

                return null;
            }
        }

        public ShouldProcess ShouldProcess
        {
            // No image, or a null Current, reads as Maybe.
            get => this.shouldProcess == null ? LandeZa.OpticsPro.Interfaces.ShouldProcess.Maybe : this.shouldProcess.Current ?? LandeZa.OpticsPro.Interfaces.ShouldProcess.Maybe;
            set
            {
                if (this.shouldProcess != null)
                {
                    // Setting the value already stored toggles it back to Maybe, and a null
                    // Current counts as Maybe. Example: Pick on an image at Yes gives Maybe, while
                    // Pick on an image at Maybe gives Yes. The set is ignored when there is no
                    // image.
                    this.shouldProcess.Current = (this.shouldProcess.Current ?? LandeZa.OpticsPro.Interfaces.ShouldProcess.Maybe) == value ? LandeZa.OpticsPro.Interfaces.ShouldProcess.Maybe : value;
                }
            }
        }

        public int VirtualCopyIndex { get; private set; }

        public ICommand ShowToolbarCommand { get; set; }

        internal ICommand Rating0Command { get; }

        internal ICommand Rating1Command { get; }

        internal ICommand Rating2Command { get; }

        internal ICommand Rating3Command { get; }

        internal ICommand Rating4Command { get; }

        internal ICommand Rating5Command { get; }

        internal ICommand DecreaseRatingCommand { get; }

        internal ICommand IncreaseRatingCommand { get; }

        public ICommand PickImageCommand { get; }

        public ICommand RejectImageCommand { get; }

        public ICommand UntagImageCommand { get; }

        public ICommand PickAndGoToNextImageCommand { get; }

        public ICommand UntagAndGoToNextImageCommand { get; }

        public ICommand RejectAndGoToNextImageCommand { get; }

        /// <summary>
        /// Takes the new image or null. The rating and should-process metadata are swapped first,
        /// then the display values, and every display property is raised at the end so bindings
        /// refresh even when a value is unchanged.
        /// </summary>
        private void UpdateImageProperties(ISourceImage sourceImage)
        {
            this.UpdateRating(sourceImage);
            this.UpdateShouldProcess(sourceImage);

            if (sourceImage != null)
            {
                this.ImageName = Path.GetFileName(sourceImage.ImagePath);
                this.ImagePathTooltip = sourceImage.ImagePath;
                this.ImageFormat = new FormatExifItem(sourceImage.GetMetadata<Solvanex.Interfaces.Image.Metadata.IImageInfo>(), 10);
                // The IVirtualCopy metadata is used without a null check, so every non-null image
                // must supply it.
                var virtualCopy = sourceImage.GetMetadata<IVirtualCopy>();
                this.IsVirtualCopy = virtualCopy.HasSiblings;
                this.VirtualCopyIndex = virtualCopy.Index;
            }
            else
            {
                this.ImageName = null;
                this.ImagePathTooltip = null;
                this.IsVirtualCopy = false;
                this.VirtualCopyIndex = 0;
            }

            this.RaisePropertyChanged(()=>this.ImageName);
            this.RaisePropertyChanged(()=>this.ImageFormat);
            this.RaisePropertyChanged(()=>this.ImagePathTooltip);
            this.RaisePropertyChanged(()=>this.HasImageAvailable);
            this.RaisePropertyChanged(()=>this.IsVirtualCopy);
            this.RaisePropertyChanged(()=>this.VirtualCopyIndex);
        }

        /// <summary>
        /// Removes the handler from the previous rating before subscribing to the new one, so
        /// changes to an old image's rating no longer reach this view model. OnRatingChanged then
        /// refreshes the bindings even when the new rating is null.
        /// </summary>
        private void UpdateRating(ISourceImage sourceImage)
        {
            if (this.rating != null)
            {
                this.rating.Changed -= this.OnRatingChanged;
            }

            var newRating = sourceImage?.GetMetadata<IRating>();
            if (newRating != null)
            {
                newRating.Changed += this.OnRatingChanged;
            }

            this.rating = newRating;
            this.OnRatingChanged();
        }

        private void ChangeRating(Rating newRating)
        {
            this.Rating = newRating;

            // Runs ShowToolbarCommand after every rating change, if the owner has assigned one.
            this.RaiseShowToolbarCommand();
        }

        private void ShiftRating(int offset)
        {
            // Clamps the enum's integer value to 0..5. Example: a rating worth 5 shifted by +1
            // stays 5, and one worth 3 shifted by -1 becomes 2. A missing rating starts from
            // Rating.Nothing.
            this.Rating = (Rating)Math.Min(5, Math.Max(0, (int)this.Rating + offset));

            this.RaiseShowToolbarCommand();
        }

        private void OnRatingChanged()
        {
            this.RaisePropertyChanged(()=>this.RatingTypeDisplayName);
            this.RaisePropertyChanged(()=>this.Rating);
            this.RaisePropertyChanged(()=>this.HasSolvanexRatings);
        }

        /// <summary>
        /// Same handler hand-over as UpdateRating, applied to the pick/reject metadata.
        /// </summary>
        private void UpdateShouldProcess(ISourceImage sourceImage)
        {
            if (this.shouldProcess != null)
            {
                this.shouldProcess.Changed -= this.OnShouldProcessChanged;
            }

            var newShouldProcess = sourceImage?.GetMetadata<IShouldProcess>();
            if (newShouldProcess != null)
            {
                newShouldProcess.Changed += this.OnShouldProcessChanged;
            }

            this.shouldProcess = newShouldProcess;
            this.OnShouldProcessChanged();
        }

        private void ChangeShouldProcess(ShouldProcess newShouldProcess)
        {
            this.ShouldProcess = newShouldProcess;

            this.RaiseShowToolbarCommand();
        }

        /// <summary>
        /// Does nothing when there is no should-process metadata. The object is captured before
        /// nextImageCommand runs, so the value lands on the image that was current even if moving
        /// on replaces this.shouldProcess. The value is assigned directly, skipping the setter's
        /// toggle, and ShowToolbarCommand is not run.
        /// </summary>
        private void ChangeShouldProcessAndGoToNextImage(ShouldProcess newShouldProcess)
        {
            var currentShouldProcess = this.shouldProcess;
            if (currentShouldProcess != null)
            {
                this.nextImageCommand.Execute(null);

                currentShouldProcess.Current = newShouldProcess;
            }
        }

        private void OnShouldProcessChanged()
        {
            this.RaisePropertyChanged(()=>this.ShouldProcess);
        }

        private void RegisterEvents()
        {
            this.sourceImageProvider.SourceImageChanged += this.OnImageChanged;
        }

        private void UnregisterEvents()
        {
            this.sourceImageProvider.SourceImageChanged -= this.OnImageChanged;
        }

        /// <summary>
        /// Forwards the newly selected image to UpdateImageProperties, which also handles null.
        /// </summary>
        private void OnImageChanged(EventArgs<ISourceImage> e)
        {
            this.UpdateImageProperties(e.NewValue);
        }

        private void RaiseShowToolbarCommand()
        {
            // Because of the null-conditional call, nothing happens until ShowToolbarCommand is
            // assigned; the command receives a null parameter.
            this.ShowToolbarCommand?.Execute(null);
        }
    }
}
