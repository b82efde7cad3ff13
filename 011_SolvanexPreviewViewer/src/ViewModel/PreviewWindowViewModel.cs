/*
 * Builds and owns the layered viewer shown in the preview window. The constructor layers a
 * corrected image provider over the injected source image provider and wraps it in a quick-preview
 * provider. That wrapper feeds a transformation controller running on the transform dispatcher, a
 * zoom controller, and the image, navigation and toolbar layers. When the comparison setting is
 * on, a second provider and controller pair adds masked comparison layers. Assigning Source moves
 * the item event handlers and rebuilds the source image, which is rebuilt again whenever the
 * item's single source reports a status change; Cleanup disposes providers, controllers and layers
 * and then saves settings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Cache;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.Interfaces.Preferences;
using Solvanex.Mvvm.Commands;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Preview.Viewer.CorrectedImageProvider;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Layers;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Layers.ComparisonLayer;
using Solvanex.Viewer.Layers.DualImageLayer;
using Solvanex.Viewer.Layers.Mask;
using Solvanex.Viewer.Layers.MaskLayer;
using Solvanex.Viewer.Layers.NavigationLayer;
using Solvanex.Viewer.Viewport;
using PelveNex;
using PelveNex.Extensions;
using Solvanex.Preview.Viewer.Layers.Toolbar;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.UI;
using PelveNex.UI.UI.Viewing;
using GalaSoft.MvvmLight.Threading;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.ViewModel
{
  using Color = System.Windows.Media.Color;
  /// <summary>
  /// Order values give the stacking of layers: 1, 3 and 6 are always created, while 2, 4 and 5
  /// exist only in comparison mode.
  /// </summary>
  public class PreviewWindowViewModel : PelveNex.ViewModel.ViewModelBase
  {
    private readonly ObservableCollection<IViewerLayer> layers;

    private readonly ViewportTransformationController viewportTransformationController;
    /// <summary>
    /// Stays null unless comparison layers were created; every use below checks for null first.
    /// </summary>
    private ViewportTransformationController comparisonViewportTransformationController;
    private readonly ISourceImageProvider sourceImageProvider;

    private ICorrectedImageProvider correctedImageProvider;
    /// <summary>
    /// Like the comparison controller, this is only assigned in CreateComparisonToolLayers and is
    /// otherwise null.
    /// </summary>
    private ICorrectedImageProvider comparisonCorrectedImageProvider;

    private readonly IDispatcherHelper dispatcherHelper;

    private readonly IZoomController zoomController;

    private IDopItem source;
    private readonly ISourceImageFactory sourceImageFactory;

    private readonly IUISettings uiSettings;

    public PreviewWindowViewModel(
      [NotNull] ICorrectedImageFactory correctedImageFactory,
      [NotNull] ICorrectedImageFactory comparisonImageFactory,
      [NotNull] ISourceImageProvider sourceImageProvider,
      [NotNull] IViewportController viewportController,
      [NotNull] IMouseCaptureService mouseCaptureService,
      [NotNull] IPreviewService previewService,
      [NotNull] ICoordinatesConverterFactory coordinatesConverterFactory,
      [NotNull] IBaseCommand toggleFullscreenViewerVisibilityCommand,
      [NotNull] IBaseCommand removeImageCommand,
      [NotNull] IDispatcherHelper transformDispatcher,
      [NotNull] IDispatcherHelper dispatcherHelper,
      [NotNull] IEventsQueue eventsQueue,
      [NotNull] ISourceImageFactory sourceImageFactory,
      [NotNull] IProcessingScheduler processingScheduler,
      [NotNull] IPreviewSourceFactory previewSourceFactory,
      [NotNull] ICorrectedPreviewCache previewCache,
      [NotNull] IBaseCommand nextImageCommand,
      [NotNull] ICursorsHelper cursorsHelper,
      [NotNull] IUISettings uiSettings
      )
    {
      this.sourceImageProvider = sourceImageProvider;
      this.layers = new ObservableCollection<IViewerLayer>();
      this.dispatcherHelper = dispatcherHelper;
      this.sourceImageFactory = sourceImageFactory;
      this.RemoveImageCommand = removeImageCommand;
      this.uiSettings = uiSettings;
      this.CloseWindowCommand = toggleFullscreenViewerVisibilityCommand;
      // The window's code-behind executes this command with the raw SizeChangedEventArgs of the
      // viewer control.
      this.ViewportSizeChangedCommand = new RelayCommand<SizeChangedEventArgs>(this.RaiseViewportSizeChanged);
      // Both corrected providers read from the same sourceImageProvider, whose SourceImage is
      // replaced by SetupSourceImage.
      this.correctedImageProvider = new CorrectedImageProvider.CorrectedImageProvider(this.sourceImageProvider, 
        correctedImageFactory,
        new EmptyCorrectionFilter("Empty"),
        coordinatesConverterFactory, 
        eventsQueue);

      // Layers in the main view receive this quick-preview wrapper, while the rectangle mask view
      // model later receives the unwrapped correctedImageProvider.
      var quickPreviewCorrectedImageProvider = new QuickPreviewCorrectedImageProvider(
        this.correctedImageProvider,
        previewService,
        processingScheduler,
        eventsQueue,
        previewSourceFactory,
        previewCache);
      

      // Gets transformDispatcher, while the image and toolbar layers get dispatcherHelper; the two
      // helpers are injected separately.
      this.viewportTransformationController = new ThreadSafeViewportTransformationController(viewportController, quickPreviewCorrectedImageProvider, transformDispatcher);
      // Only the main controller clamps the point of interest; the comparison controller instead
      // has rotation tracking turned off.
      this.viewportTransformationController.ClampPointOfInterestToImageBounds = true;

      this.zoomController = new ZoomController(viewportController, this.viewportTransformationController, quickPreviewCorrectedImageProvider);

      var imageLayer = new DualImageLayer(quickPreviewCorrectedImageProvider, this.viewportTransformationController, dispatcherHelper, "Corrected");
      imageLayer.Order = 1;
      this.Layers.Add(imageLayer);

      var workingLayer = new NavigationLayer(
          this.viewportTransformationController,
          this.zoomController,
          quickPreviewCorrectedImageProvider,
          RotationHelper.Instance,
          cursorsHelper);
      workingLayer.Order = 3;
      this.Layers.Add(workingLayer);

      var toolbarViewer = new ToolbarLayer(
        this.sourceImageProvider,
        this.dispatcherHelper,
        this.viewportTransformationController,
        quickPreviewCorrectedImageProvider,
        this.zoomController,
        nextImageCommand);
      toolbarViewer.Order = 6;
      this.Layers.Add(toolbarViewer);
      // The setting is read once, here, so changing it affects only view models created
      // afterwards.
      if (Solvanex.Preview.Viewer.Properties.Settings.Default.IsComparisonLayerVisible)
      {
        this.CreateComparisonToolLayers(
          comparisonImageFactory,
          coordinatesConverterFactory,
          viewportController,
          transformDispatcher,
          eventsQueue,
          mouseCaptureService,
          cursorsHelper);
      }
    }

    public ICommand ViewportSizeChangedCommand { get; private set; }
    public ICommand CloseWindowCommand { get; private set; }
    public ICommand RemoveImageCommand { get; private set; }

    public ObservableCollection<IViewerLayer> Layers
    {
      get
      {
        return this.layers;
      }
    }

    public System.Collections.Generic.IEnumerable<InputBinding> InputBindings
    {
      // Flattens the bindings of all layers, skipping layers whose InputBindings is null; the
      // query is lazy and reflects the current layers each time it is enumerated.
      get { return this.layers.Where(x => x.InputBindings != null).SelectMany(x => x.InputBindings); }
    }

    public IDopItem Source
    {
      get { return this.source; }
      // Handlers come off the old item before the field changes and go onto the new one after, so
      // assigning the same item again does not double-subscribe; assigning null detaches and
      // clears the source image.
      set
      {
        this.UnregisterSolvanexItemEvents(this.source);
        this.source = value;
        this.RegisterSolvanexItemEvents(this.source);
        SetupSourceImage();
      }
    }

    public Color? BackgroundColor
    {
      // Null tells the view to keep the viewer's default background; otherwise the configured
      // color is used.
      get { return this.uiSettings.IsDefaultViewerBackgroundColor ? null : this.uiSettings.ViewerBackgroundColor; }
    }

    /// <summary>
    /// Teardown runs in a fixed order: the comparison and main providers are disposed first, then
    /// item events are detached, then both controllers, the zoom controller and the layers are
    /// disposed.
    /// </summary>
    public override void Cleanup()
    {
      if (this.comparisonCorrectedImageProvider != null)
      {
        this.comparisonCorrectedImageProvider.Dispose();
      }

      this.correctedImageProvider.Dispose();

      this.UnregisterSolvanexItemEvents(this.Source);
      this.viewportTransformationController.Dispose();

      if (this.comparisonViewportTransformationController != null)
      {
        this.comparisonViewportTransformationController.Dispose();
      }

      (this.zoomController as IDisposable)?.Dispose();

      // Only layers that implement IDisposable are disposed, but every layer is removed from the
      // collection afterwards.
      this.Layers.OfType<IDisposable>().ForEach(x => x.Dispose());
      this.Layers.Clear();

      // Save persists the settings object, including the comparison visibility flag read in the
      // constructor.
      Solvanex.Preview.Viewer.Properties.Settings.Default.Save();

      base.Cleanup();
    }

    /// <summary>
    /// Returns null when there is no item or when the factory throws; the exception is logged with
    /// the item name rather than rethrown, so a failed load leaves the viewer with no source image.
    /// </summary>
    private ISourceImage CreateSourceImage()
    {
      if (this.source != null)
      {
        try
        {
          return this.sourceImageFactory.Create(this.source);
        }
        catch (Exception ex)
        {
          Log.Helper.Preview().Error(ex, "Unable to load image {0}", this.source.Name);
        }
      }

      return null;
    }

    private void RaiseViewportSizeChanged(SizeChangedEventArgs e)
    {
      // Both controllers get the same new size, so the comparison view matches the main viewport.
      this.viewportTransformationController.ViewportSize = e.NewSize;
      if (this.comparisonViewportTransformationController != null)
      {
        this.comparisonViewportTransformationController.ViewportSize = e.NewSize;
      }
    }

    /// <summary>
    /// When the item swaps its source, the status handler moves from the old single source to the
    /// new one; sources that are not IDopSingleSource become null through the as-casts and are
    /// skipped.
    /// </summary>
    private void OnSolvanexItemSourceChanged(object sender, IDopSource previousSource, IDopSource newSource)
    {
      UnregisterSolvanexItemSourceEvents(previousSource as IDopSingleSource);
      RegisterSolvanexItemSourceEvents(newSource as IDopSingleSource);
    }

    /// <summary>
    /// Any status change rebuilds the source image from the current item, whatever the new status
    /// is.
    /// </summary>
    private void OnCafStatusChanged(IDopSingleSource solvanexSingleSource)
    {
      SetupSourceImage();
    }

    #region Events

    private void RegisterSolvanexItemEvents(IDopItem item)
    {
      if (item != null)
      {
        item.SourceChanged += this.OnSolvanexItemSourceChanged;
        // The current source is hooked right away, so its status changes are caught without
        // waiting for a SourceChanged event.
        RegisterSolvanexItemSourceEvents(item.Source as IDopSingleSource);
      }
    }

    private void RegisterSolvanexItemSourceEvents(IDopSingleSource solvanexItemSingleSource)
    {
      if (solvanexItemSingleSource != null)
      {
        solvanexItemSingleSource.CafStatusChanged += this.OnCafStatusChanged;
      }
    }

    private void UnregisterSolvanexItemEvents(IDopItem item)
    {
      if (item != null)
      {
        item.SourceChanged -= this.OnSolvanexItemSourceChanged;
        // The item's current source is used, so this relies on OnSolvanexItemSourceChanged having
        // already moved the handler whenever the source changed.
        UnregisterSolvanexItemSourceEvents(item.Source as IDopSingleSource);
      }
    }

    private void UnregisterSolvanexItemSourceEvents(IDopSingleSource solvanexItemSingleSource)
    {
      if (solvanexItemSingleSource != null)
      {
        solvanexItemSingleSource.CafStatusChanged -= this.OnCafStatusChanged;
      }
    }

    #endregion
    private void SetupSourceImage()
    {
      this.sourceImageProvider.SourceImage = this.CreateSourceImage();
    }

    private void CreateComparisonToolLayers(
      ICorrectedImageFactory comparisonImageFactory,
      ICoordinatesConverterFactory coordinatesConverterFactory,
      IViewportController viewportController,
      IDispatcherHelper transformDispatcher,
      IEventsQueue eventsQueue,
      IMouseCaptureService mouseCaptureService,
      ICursorsHelper cursorsHelper)
    {
      this.comparisonCorrectedImageProvider = new CorrectedImageProvider.CorrectedImageProvider(
        this.sourceImageProvider,
        comparisonImageFactory,
        new EmptyCorrectionFilter("Comparison"),
        coordinatesConverterFactory,
        eventsQueue);
      // The comparison controller uses the comparison provider but shares the main
      // viewportController and transformDispatcher.
      this.comparisonViewportTransformationController = new ThreadSafeViewportTransformationController(
        viewportController,
        this.comparisonCorrectedImageProvider,
        transformDispatcher);

      this.comparisonViewportTransformationController.TrackSourceRotation = false;
      // The mask starts as a zero-width rectangle from (0,0) to (0,1); this one instance is shared
      // by the mask view model and both masked layers.
      RectangleMask rectangleMask = new RectangleMask(new Rect(new Point(0, 0), new Point(0, 1)));
      // Driven by the main view's controller and corrected provider, not by the comparison pair.
      var rectangleMaskViewModel = new RectangleMaskViewModel(
        rectangleMask,
        this.viewportTransformationController,
        this.correctedImageProvider,
        mouseCaptureService);

      var comparisonLayer =
        new MaskLayer(
          new DualImageLayer(
            comparisonCorrectedImageProvider,
            this.comparisonViewportTransformationController,
            this.dispatcherHelper,
            "Comparison"),
          this.comparisonViewportTransformationController,
          rectangleMask);

      // Order 2 places the masked comparison image between the main image (1) and the main
      // navigation layer (3).
      comparisonLayer.Order = 2;
      this.Layers.Add(comparisonLayer);

      // Reuses the main zoomController, but navigates with the comparison controller and provider,
      // clipped by the same rectangle mask.
      IViewerLayer maskedNavigationLayer = new MaskLayer(
        new NavigationLayer(
          this.comparisonViewportTransformationController,
          this.zoomController,
          this.comparisonCorrectedImageProvider,
          RotationHelper.Instance,
          cursorsHelper),
        this.comparisonViewportTransformationController,
        rectangleMask);
      maskedNavigationLayer.Order = 4;
      this.Layers.Add(maskedNavigationLayer);

      // Order 5 puts the comparison tool between the masked navigation layer (4) and the toolbar
      // (6).
      IViewerLayer comparisonToolLayer = new ComparisonLayer(rectangleMaskViewModel);
      comparisonToolLayer.Order = 5;
      this.Layers.Add(comparisonToolLayer);
    }
  }
}
