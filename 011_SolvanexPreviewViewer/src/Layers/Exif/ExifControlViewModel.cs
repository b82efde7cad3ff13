/*
 * Keeps a sorted list of EXIF summary items (body, lens, shutter, aperture, ISO, exposure bias and
 * focal length) for whichever source image the provider currently holds. The items sit in an
 * ObservableCollection exposed through a ListCollectionView. The list is rebuilt through the
 * dispatcher once at construction and again on every SourceImageChanged event. Cleanup
 * unsubscribes from that event and empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Threading;
using Solvanex.Correction.Exif.Converters;
using Solvanex.Interfaces.Image.Metadata;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Preview.Viewer.ExifItems;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.Layers.Exif
{
    public class ExifControlViewModel : ExpandablePanelViewModel
    {
        #region Fields

        private readonly ISourceImageProvider sourceImageProvider;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly ObservableCollection<BaseExifItem> exifItems;

        #endregion

        #region Constructors

        /// <summary>
        /// Public entry point; it forwards to the internal constructor with the application's
        /// default Settings instance.
        /// </summary>
        public ExifControlViewModel(
            ISourceImageProvider sourceImageProvider,
            IDispatcherHelper dispatcherHelper) : this(sourceImageProvider, dispatcherHelper, Preview.Viewer.Properties.Settings.Default)
        {
        }

        /// <summary>
        /// The settings object and the ExifContent key go to ExpandablePanelViewModel. The two
        /// services carry NotNull contracts and are kept for event handling and dispatching.
        /// </summary>
        internal ExifControlViewModel(
            [NotNull] ISourceImageProvider sourceImageProvider,
            [NotNull] IDispatcherHelper dispatcherHelper,
            Preview.Viewer.Properties.Settings setting) : base(setting, WidgetsVisibility.ExifContent)
        {
            this.sourceImageProvider = sourceImageProvider;
            this.dispatcherHelper = dispatcherHelper;

            exifItems = new ObservableCollection<BaseExifItem>();
            this.View = new ListCollectionView(exifItems);
            // Sorting uses each item's Order value, so the display order follows 20, 30 … 80
            // rather than insertion order.
            View.SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
            // The first fill is queued through the dispatcher rather than run inline, so the
            // collection is built after the constructor returns. The event handler below uses the
            // same path.
            dispatcherHelper.DispatchAsync(() => { UpdateExifItems(this.sourceImageProvider.SourceImage); });
            RegisterEvents();
        }

        #endregion

        #region ExpandablePanelViewModel Members

        public override void Cleanup()
        {
            base.Cleanup();
            UnregisterEvents();
            // Passing null clears the list without adding any items.
            UpdateExifItems(null);
        }

        #endregion

        #region Public Properties

        public ListCollectionView View { get; private set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Always clears first, then adds exactly seven items for a non-null image, with Order 20
        /// to 80 in steps of ten. Each lookup uses ?., so missing metadata still yields an item
        /// whose value is null instead of dropping it.
        /// </summary>
        private void UpdateExifItems(ISourceImage sourceImage)
        {
            exifItems.Clear();
            if (sourceImage != null)
            {
                exifItems.Add(new BaseExifItem(sourceImage.GetMetadata<IBody>()?.Model, 20, "BodyIconTemplate"));
                exifItems.Add(new BaseExifItem(sourceImage.GetMetadata<ILens>()?.Model, 30, "LensIconTemplate"));
                exifItems.Add(new BaseExifItem(sourceImage.GetMetadata<IShootingParameters>()?.ExposureTime, 40, "ShutterSpeedIconTemplate", new ExposureTimeToStringConverter()));
                exifItems.Add(new BaseExifItem(sourceImage.GetMetadata<IShootingParameters>()?.Aperture, 50, "ApertureIconTemplate", new ApertureToStringConverter()));
                exifItems.Add(new BaseExifItem(sourceImage.GetMetadata<IShootingParameters>()?.ISO, 60, "IsoIconTemplate", new ISOToStringConverter()));
                exifItems.Add(new BaseExifItem(sourceImage.GetMetadata<IShootingParameters>()?.ExposureBias, 70, "ExpositionIconTemplate", new ExposureBiasToStringConverter()));
                exifItems.Add(new BaseExifItem(sourceImage.GetMetadata<ILens>()?.FocalLength, 80, "FocalLengthIconTemplate", new FocalLengthToStringConverter()));
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Captures the event's new image and rebuilds through the dispatcher, so a null NewValue
        /// empties the list.
        /// </summary>
        private void OnImageChanged(EventArgs<ISourceImage> e)
        {
            dispatcherHelper.DispatchAsync(() =>
            {
                UpdateExifItems(e.NewValue);
            });
        }

        #endregion

        #region Manage Events

        private void RegisterEvents()
        {
            sourceImageProvider.SourceImageChanged += OnImageChanged;
        }

        private void UnregisterEvents()
        {
            sourceImageProvider.SourceImageChanged -= OnImageChanged;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Rebuilds synchronously from the provider's current image, without going through the
        /// dispatcher.
        /// </summary>
        private void RefreshExifItems()
        {
            UpdateExifItems(sourceImageProvider.SourceImage);
        }

        #endregion
    }
}
