/*
 * Feeds a debug overlay with the viewport's point of interest and transform and the current
 * corrected image's output size, raising PropertyChanged when the controller, the image provider
 * or the image reports a change. The constructor subscribes to the controller, to the provider and
 * to the image present at that moment; currentImage records which image holds the
 * OutputSizeChanged subscription, so that subscription can be moved when the provider switches
 * images. Cleanup must run to detach these handlers, since the controller and provider otherwise
 * keep referring to this view model.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.ViewModel;

namespace Solvanex.Viewer.Layers.DebugLayer
{
  [ExcludeFromCodeCoverage]
  public class DebugLayerViewModel : ViewModelBase
  {
    private readonly ICorrectedImageProvider correctedImageProvider;
    private readonly IViewportTransformationController viewportTransformationController;
    /// <summary>
    /// May be null; every use of it checks for null first.
    /// </summary>
    private ICorrectedImage currentImage;

    public DebugLayerViewModel(IViewportTransformationController viewportTransformationController, ICorrectedImageProvider correctedImageProvider)
    {
      if (correctedImageProvider == null)
      {
        throw new ArgumentNullException("correctedImageProvider");
      }

      if (viewportTransformationController == null)
      {
        throw new ArgumentNullException("viewportTransformationController");
      }

      this.correctedImageProvider = correctedImageProvider;
      this.viewportTransformationController = viewportTransformationController;
      currentImage = this.correctedImageProvider.CorrectedImage;

      RegisterEvents();
      RegisterEvents(currentImage);
    }

    public override void Cleanup()
    {
      base.Cleanup();

      UnregisterEvents(currentImage);
      UnregisterEvents();
    }

    public Point PointOfInterest
    {
      get { return viewportTransformationController.PointOfInterest; }
    }

    public Size Size
    {
      // With no image the size is 0 by 0 rather than an exception.
      get { return currentImage == null ? new Size(0.0, 0.0) : currentImage.OutputSize; }
    }

    public Transform Transform
    {
      get { return viewportTransformationController.Transform; }
    }

    private void RegisterEvents()
    {
      viewportTransformationController.TransformChanged += OnTransformChanged;
      correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
    }

    private void UnregisterEvents()
    {
      viewportTransformationController.TransformChanged -= OnTransformChanged;
      correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
    }

    private void RegisterEvents(ICorrectedImage image)
    {
      if (image != null)
      {
        image.OutputSizeChanged += OnOutputSizeChanged;
      }
    }

    private void UnregisterEvents(ICorrectedImage image)
    {
      if (image != null)
      {
        image.OutputSizeChanged -= OnOutputSizeChanged;
      }
    }

    private void OnCorrectedImageChanged(Interfaces.Helpers.EventArgs<ICorrectedImage> e)
    {
      // Detaching from the old image first keeps it from calling back into this view model after
      // it has been replaced.
      UnregisterEvents(currentImage);
      currentImage = e.NewValue;
      RegisterEvents(currentImage);

      RaisePropertyChanged(() => Size);
    }

    private void OnTransformChanged()
    {
      RaisePropertyChanged(() => PointOfInterest);
      RaisePropertyChanged(() => Transform);
    }

    private void OnOutputSizeChanged(Size size)
    {
      RaisePropertyChanged(() => Size);
    }
  }
}
