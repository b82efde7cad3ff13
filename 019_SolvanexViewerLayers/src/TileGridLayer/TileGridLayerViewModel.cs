/*
 * Feeds a tile grid control by copying the tile provider's current tiles into an observable
 * collection the view binds to. It listens to the viewport controller for scale and transform
 * changes and to the provider for tile updates. Updates arrive as a TilesChanging then
 * TilesChanged pair: the first resets and starts the processing timer. The second runs a refresh
 * through the dispatcher helper that rebuilds the collection, adds to megapixel and time counters,
 * and raises notifications for bandwidth, transform and valid area. Cleanup disposes the
 * collection and detaches from all four events.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using PelveNex.Interfaces;
using PelveNex.ViewModel;
using Solvanex.Preview.Interfaces;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.TileGrid;
using Solvanex.Viewer.Interfaces.Viewport;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;

namespace Solvanex.Viewer.Layers.TileGridLayer
{
    /// <summary>
    /// Viewmodel.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TileGridLayerViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once and never replaced, since TileCanvasBehavior throws when its bound
        /// collection is swapped.
        /// </summary>
        private readonly TilesCollection tiles;
        private readonly IViewportTransformationController viewportTransformationController;
        /// <summary>
        /// Measures the time from TilesChanging until the following refresh has copied the tiles.
        /// </summary>
        private readonly Stopwatch processingStopwatch;
        private readonly ITileProvider tileProvider;
        private readonly IDispatcherHelper dispatcherHelper;

        /// <summary>
        /// The processing counters reset on every TilesChanging, but the rendering counters never
        /// reset. Rendering bandwidth is therefore an average over every refresh since
        /// construction.
        /// </summary>
        private double processingMpix;
        private double processingSeconds;
        private double renderingMpix;
        private double renderingSeconds;

        /// <summary>
        /// Last scale reported by ScaleChanged. It starts at 1.0, which selects LowQuality.
        /// </summary>
        private double scale;

        /// <summary>
        /// Initializes a new instance of the <see cref="TileGridLayerViewModel"/> class.
        /// </summary>
        public TileGridLayerViewModel(
            [NotNull] IViewportTransformationController viewportTransformationController,
            [NotNull] ITileProvider tileProvider,
            [NotNull] IDispatcherHelper dispatcherHelper)
        {
            tiles = new TilesCollection();
            processingStopwatch = new Stopwatch();

            scale = 1.0;

            this.viewportTransformationController = viewportTransformationController;
            this.tileProvider = tileProvider;
            this.dispatcherHelper = dispatcherHelper;

            RegisterEvents();
        }

        /// <inheritdoc />
        [SafeForDependencyAnalysis]
        public override void Cleanup()
        {
            base.Cleanup();

            // Disposing the collection clears it and raises Disposed, which lets the canvas
            // behavior drop its handlers and empty the canvas.
            tiles.Dispose();
            UnregisterEvents();
        }

        /// <summary>
        /// Event occurs when image id is refreshed.
        /// </summary>
        [SafeForDependencyAnalysis]
        public event Action<TileGridLayerViewModel> Refreshed;

        /// <summary>
        /// Gets the identifier of the rendered image.
        /// </summary>
        /// <value>
        /// The image identifier.
        /// </value>
        [SafeForDependencyAnalysis]
        public Guid ImageId => tileProvider.ImageId;

        /// <summary>
        /// Gets the tiles collection.
        /// </summary>
        /// <value>
        /// The tiles.
        /// </value>
        [SafeForDependencyAnalysis]
        public TilesCollection Tiles => tiles;

        /// <summary>
        /// Gets the scaling mode.
        /// </summary>
        /// <value>
        /// The scaling mode.
        /// </value>
        [SafeForDependencyAnalysis]
        public BitmapScalingMode ScalingMode
        {
            get
            {
                // Example: a scale of 2.0 gives NearestNeighbor, while 1.0 or 0.5 gives
                // LowQuality.
                if (scale > 1.0)
                    return BitmapScalingMode.NearestNeighbor;

                return BitmapScalingMode.LowQuality;
            }
        }

        /// <summary>
        /// Gets the processing bandwidth in Mpix/s.
        /// </summary>
        [SafeForDependencyAnalysis]
        public string ProcessingBandwidth => (processingMpix / processingSeconds).ToString("0.000");

        /// <summary>
        /// Gets the rendering bandwidth in Mpix/s.
        /// </summary>
        [SafeForDependencyAnalysis]
        public string RenderingBandwidth => (renderingMpix / renderingSeconds).ToString("0.000");

        /// <summary>
        /// Gets the transform.
        /// </summary>
        /// <value>
        /// The transform.
        /// </value>
        [SafeForDependencyAnalysis]
        public Transform Transform => viewportTransformationController.Transform;

        /// <summary>
        /// Gets the valid area.
        /// </summary>
        [SafeForDependencyAnalysis]
        public Geometry ValidArea => new RectangleGeometry(tileProvider.ValidArea);

        /// <summary>
        /// Runs only inside the dispatched block of OnTilesChanged. Its local stopwatch times just
        /// this copy, which is what the rendering seconds count.
        /// </summary>
        private void RefreshTiles(ImageKind imageKind)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // ToArray takes a snapshot of the provider's tiles, and null entries are skipped.
            var newTiles = tileProvider.Tiles.ToArray().Where(t => t != null);

            tiles.ImageKind = imageKind;
            // Clear raises a Reset that empties the bound canvas before the new tiles are added
            // one at a time.
            tiles.Clear();

            foreach (var tile in newTiles)
            {
                tiles.Add(tile);

                // Tile area in megapixels: a 1000 by 500 tile adds 0.5 to both counters.
                processingMpix += tile.Area.Width * tile.Area.Height / 1000000.0;
                renderingMpix += tile.Area.Width * tile.Area.Height / 1000000.0;
            }

            // Ends the span begun in OnTilesChanging, so processing seconds cover the wait for the
            // provider plus this copy.
            processingStopwatch.Stop();
            processingSeconds += (double)processingStopwatch.ElapsedTicks / Stopwatch.Frequency;

            stopwatch.Stop();
            renderingSeconds += (double)stopwatch.ElapsedTicks / Stopwatch.Frequency;

            // Each bandwidth string is accumulated megapixels divided by accumulated seconds,
            // formatted with three decimals.
            RaisePropertyChanged(() => ProcessingBandwidth);
            RaisePropertyChanged(() => RenderingBandwidth);
            OnRefreshed();
        }

        private void RegisterEvents()
        {
            viewportTransformationController.ScaleChanged += OnScaleChanged;
            viewportTransformationController.TransformChanged += OnTransformChanged;

            tileProvider.TilesChanging += OnTilesChanging;
            tileProvider.TilesChanged += OnTilesChanged;
        }

        private void UnregisterEvents()
        {
            viewportTransformationController.ScaleChanged -= OnScaleChanged;
            viewportTransformationController.TransformChanged -= OnTransformChanged;

            tileProvider.TilesChanging -= OnTilesChanging;
            tileProvider.TilesChanged -= OnTilesChanged;
        }

        private void OnRefreshed()
        {
            Refreshed?.Invoke(this);
        }

        private void OnScaleChanged(EventArgs<double> eventArgs)
        {
            scale = eventArgs.NewValue;
            RaisePropertyChanged(() => ScalingMode);
        }

        private void OnTransformChanged()
        {
            // Transform notifications are skipped while the collection holds no tiles.
            if (tiles.Any())
                dispatcherHelper.DispatchSync(() => RaisePropertyChanged(() => Transform), DispatcherPriority.Normal);
        }

        private void OnTilesChanging()
        {
            // Starts a fresh measurement for the coming update.
            processingMpix = 0.0;
            processingSeconds = 0.0;
            processingStopwatch.Reset();
            processingStopwatch.Start();
        }

        private void OnTilesChanged(EventArgs<ImageKind> imageKind)
        {
            // ScalingMode is raised on the calling thread. The other notifications and the refresh
            // go through the dispatcher helper in this order: transform, tiles, then valid area.
            RaisePropertyChanged(() => ScalingMode);

            dispatcherHelper.DispatchSync(
                () =>
                {
                    RaisePropertyChanged(() => Transform);
                    RefreshTiles(imageKind.NewValue);
                    RaisePropertyChanged(() => ValidArea);
                },
                DispatcherPriority.Normal);
        }
    }
}
