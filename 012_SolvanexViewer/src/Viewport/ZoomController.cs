/*
 * Moves the viewport zoom through an ascending ladder of scales. A computed fit-to-viewport value
 * is inserted into the ladder, and 100% sits at the index one past its end. Zoom moves one step in
 * the direction of delta; landing on the fit index switches to fit, and landing on the end index
 * switches to 100%. The fit-tracking flag is kept in the viewport controller's IsFit. While it is
 * set, every output-size or transform change applies fit again. When the corrected image changes,
 * the output-size subscription moves from the old image to the new one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.Viewport
{
    public class ZoomController : IZoomController, IDisposable
    {
        /// <summary>
        /// The list stays sorted ascending and holds at most one inserted fit value, whose position
        /// is fitZoomIndex.
        /// </summary>
        private readonly List<double> zoomSteps;

        private readonly IViewportController viewportController;
        private readonly IViewportTransformationController viewportTransformationController;
        private readonly ICorrectedImageProvider correctedImageProvider;

        private int zoomIndex;
        /// <summary>
        /// This is −1 until a fit value has been computed. Zoom clamps to it from below, so an
        /// index of −1 still equals it and leads to ZoomToFit.
        /// </summary>
        private int fitZoomIndex;

        public event Action ZoomChanged;

        public ZoomController([NotNull] IViewportController viewportController, [NotNull] IViewportTransformationController viewportTransformationController, [NotNull] ICorrectedImageProvider correctedImageProvider)
        {
            zoomSteps = new List<double> { 0.01, 0.02, 0.03, 0.04, 0.05, 0.06, 0.07, 0.08, 0.09, 0.10, 0.12, 0.14, 0.16, 0.18, 0.20, 0.22, 0.25, 0.28, 0.30, 0.35, 0.40, 0.45, 0.50, 0.55, 0.60, 0.70, 0.80, 0.90 };

            this.viewportController = viewportController;
            this.viewportTransformationController = viewportTransformationController;
            this.correctedImageProvider = correctedImageProvider;
            fitZoomIndex = -1;
            TrackFit = true;
            RegisterEvents();
        }

        public void Dispose()
        {
            UnregisterEvents();
        }

        public bool CanFit
        {
            get
            {
                ICorrectedImage correctedImage = correctedImageProvider.CorrectedImage;
                if (correctedImage != null)
                {
                    Size viewportSize = viewportTransformationController.ScaledViewportSize;
                    Size imageSize = SwapImageSizeIfRequired(correctedImage);
                    return viewportController.CanFit(viewportSize, imageSize);
                }

                return false;
            }
        }

        public bool IsFit
        {
            get { return viewportController.IsFit; }
        }

        public bool TrackFit
        {
            get { return viewportController.IsFit; }
            private set { viewportController.IsFit = value; }
        }

        public void ZoomToFit()
        {
            TrackFit = true;
            // ZoomChanged is raised before the new zoom value is set.
            ZoomChanged?.Invoke();
            zoomIndex = fitZoomIndex;
            SetViewportTransformationControllerZoom(ComputeFitZoomValue());
        }

        public void Zoom100Percent()
        {
            TrackFit = false;
            ZoomChanged?.Invoke();
            // Count marks 100%, the index one past the last ladder step.
            zoomIndex = zoomSteps.Count;
            SetViewportTransformationControllerZoom(1);
        }

        public void Zoom(int delta)
        {
            zoomIndex += Math.Sign(delta);
            // Example: a fit of 0.15 is inserted at index 12, and Count becomes 29. The index then
            // stays between 12 and 29.
            zoomIndex = MathHelper.Clamp(zoomIndex, fitZoomIndex, zoomSteps.Count);

            if (zoomIndex == fitZoomIndex)
            {
                ZoomToFit();
            }
            else if (zoomIndex == zoomSteps.Count)
            {
                Zoom100Percent();
            }
            else
            {
                TrackFit = false;
                ZoomChanged?.Invoke();
                // Ladder values are also kept within the ViewportConsts scale bounds.
                viewportTransformationController.Zoom = MathHelper.Clamp(zoomSteps[zoomIndex], ViewportConsts.MinScale, ViewportConsts.MaxScale);
            }
        }

        private void RegisterEvents()
        {
            correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
            viewportTransformationController.TransformChanged += OnViewportTransformationControllerTransformChanged;
        }

        private void UnregisterEvents()
        {
            correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
            viewportTransformationController.TransformChanged -= OnViewportTransformationControllerTransformChanged;
        }

        private void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
        {
            UnregisterCorrectedImageEvents(e.OldValue);
            RegisterCorrectedImageEvents(e.NewValue);
        }

        private void OnCorrectedImageOutputSizeChanged(Size size)
        {
            UpdateFitZoomStep();
            UpdateZoom();
        }

        private void RegisterCorrectedImageEvents(ICorrectedImage image)
        {
            if (image != null)
            {
                image.OutputSizeChanged += OnCorrectedImageOutputSizeChanged;
            }
        }

        private void UnregisterCorrectedImageEvents(ICorrectedImage image)
        {
            if (image != null)
            {
                image.OutputSizeChanged -= OnCorrectedImageOutputSizeChanged;
            }
        }

        private void OnViewportTransformationControllerTransformChanged()
        {
            UpdateFitZoomStep();
            UpdateZoom();
        }

        private double? ComputeFitZoomValue()
        {
            ICorrectedImage correctedImage = correctedImageProvider.CorrectedImage;
            Size viewportSize = viewportTransformationController.ScaledViewportSize;

            if (correctedImage == null || !correctedImage.OutputSize.IsPositive() || !viewportSize.IsPositive())
            {
                return null;
            }

            Size outputImageSize = SwapImageSizeIfRequired(correctedImage);

            return viewportController.GetFitZoomValue(viewportSize, outputImageSize);
        }

        private void UpdateZoom()
        {
            if (TrackFit)
            {
                ZoomToFit();
                return;
            }

            ICorrectedImage correctedImage = correctedImageProvider.CorrectedImage;
            Size viewportSize = viewportTransformationController.ScaledViewportSize;

            if (correctedImage == null || !correctedImage.OutputSize.IsPositive() || !viewportSize.IsPositive())
            {
                return;
            }

            Size outputImageSize = SwapImageSizeIfRequired(correctedImage);

            // When the rotated output is smaller than the viewport in both dimensions, 100% is
            // used rather than scaling the image up.
            if (outputImageSize.Width < viewportSize.Width && outputImageSize.Height < viewportSize.Height)
            {
                Zoom100Percent();
            }
            else if (zoomIndex < fitZoomIndex)
            {
                // Zoom(0) leaves the index unchanged, and the clamp then raises it to
                // fitZoomIndex, which leads to ZoomToFit.
                Zoom(0);
            }
        }

        private Size SwapImageSizeIfRequired(ICorrectedImage correctedImage)
        {
            Size imageSize = correctedImage.OutputSize;
            // At 90° and 270° the image appears rotated, so its width and height are swapped
            // before being compared with the viewport.
            if (correctedImage.Rotation == LandeZa.OpticsPro.Interfaces.ImageRotation.Clockwise90 || correctedImage.Rotation == LandeZa.OpticsPro.Interfaces.ImageRotation.Clockwise270)
            {
                imageSize = imageSize.Swap();
            }

            return imageSize;
        }

        private void SetViewportTransformationControllerZoom(double? zoomValue)
        {
            // A null fit value occurs when there is no image or a size is not positive; zoom 1 is
            // used instead.
            viewportTransformationController.Zoom = zoomValue ?? 1;
        }

        private void UpdateFitZoomStep()
        {
            double? fitZoom = ComputeFitZoomValue();

            if (fitZoom == null)
            {
                return;
            }

            if (fitZoomIndex != -1)
            {
                // The values are compared exactly. If the fit value is unchanged, the ladder is
                // left as it is.
                if (zoomSteps[fitZoomIndex].Equals(fitZoom.Value))
                {
                    return;
                }

                // The old fit entry is removed before the new one is inserted, so the ladder holds
                // only one fit value.
                zoomSteps.RemoveAt(fitZoomIndex);
            }

            fitZoomIndex = zoomSteps.FindIndex(x => x >= fitZoom.Value);

            if (fitZoomIndex == -1)
            {
                // A fit value larger than every step goes at the end. For example, 0.95 lands at
                // index 28, just below the 100% index.
                fitZoomIndex = zoomSteps.Count;
            }

            zoomSteps.Insert(fitZoomIndex, fitZoom.Value);
        }
    }
}
