/*
 * Presents another layer's control together with a clip geometry made from the comparison mask's
 * shape, scaled by the viewport size. A transform change rebuilds the scale transform and then the
 * clip, while a mask change rebuilds only the clip. Both objects are replaced by new frozen
 * instances under one lock rather than mutated, and each clip rebuild raises PropertyChanged for
 * ClipGeometry. Cleanup detaches the two handlers.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Solvanex.Viewer.Interfaces.Layers;
using Solvanex.Viewer.Interfaces.Viewport;
using Solvanex.Viewer.Interfaces;
using PelveNex.ViewModel;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.Layers.MaskLayer
{
  public class MaskLayerViewModel : ViewModelBase
  {
    private readonly IViewerLayer layer;
    private readonly IViewportTransformationController viewportTransformationController;
    private readonly IMask comparisonMask;

    /// <summary>
    /// Object for all locks in this class. Use the same object in the entire class.
    /// </summary>
    private readonly object locker = new object();
    private Transform viewportScaleTransform;
    private GeometryGroup clipGeometry;

    public MaskLayerViewModel([NotNull] IViewerLayer layer, [NotNull] IViewportTransformationController viewportTransformationController, [NotNull] IMask comparisonMask)
    {
      this.layer = layer;
      this.viewportTransformationController = viewportTransformationController;
      this.comparisonMask = comparisonMask;

      // The scale transform must exist before the first geometry is built, as each geometry
      // captures it; the empty frozen group is then replaced by the real clip.
      UpdateViewPortScaleTransform();
      clipGeometry = new GeometryGroup { Transform = viewportScaleTransform };
      clipGeometry.Freeze();
      UpdateClipGeometry();

      RegisterEvents();
    }

    public FrameworkElement Control
    {
      get { return layer.Control; }
    }

    public Geometry ClipGeometry
    {
      get { return clipGeometry; }
    }

    public override void Cleanup()
    {
      UnregisterEvents();

      base.Cleanup();
    }

    private void UpdateClipGeometry()
    {
      lock (locker)
      {
        var clip = new GeometryGroup { Transform = viewportScaleTransform };
        clip.Children.Add(comparisonMask.Shape);
        // Freezing makes the group immutable, so WPF lets it be read from other threads.
        clip.Freeze();

        clipGeometry = clip;
      }

      RaisePropertyChanged(() => ClipGeometry); // Returns the clip, no lock needed
    }

    /// <summary>
    /// Creates a Scalatransform based on the Viewport size
    /// </summary>
    private void UpdateViewPortScaleTransform()
    {
      lock (locker)
      {
        var scaleTransform = new ScaleTransform(1.0, 1.0);
        // Scale factors equal the viewport size: an 800 by 600 viewport maps a shape point at
        // (0.5, 0.25) to (400, 150).
        scaleTransform.ScaleX = viewportTransformationController.ViewportSize.Width;
        scaleTransform.ScaleY = viewportTransformationController.ViewportSize.Height;
        scaleTransform.Freeze();

        viewportScaleTransform = scaleTransform;
      }
    }

    private void RegisterEvents()
    {
      viewportTransformationController.TransformChanged += OnTransformChanged;
      comparisonMask.Changed += OnMaskChanged;
    }

    private void UnregisterEvents()
    {
      comparisonMask.Changed -= OnMaskChanged;
      viewportTransformationController.TransformChanged -= OnTransformChanged;
    }

    private void OnMaskChanged()
    {
      UpdateClipGeometry();
    }

    private void OnTransformChanged()
    {
      // Order matters: the clip captures viewportScaleTransform, so rebuilding the clip first
      // would keep the old scale.
      UpdateViewPortScaleTransform();
      UpdateClipGeometry();
    }
  }
}
