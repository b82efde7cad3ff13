using System;
using System.Windows;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Viewer.Interfaces.Helpers;

namespace Solvanex.Viewer.Interfaces.Viewport
{
    /// <summary>
    /// Turns point of interest, zoom, viewport size and rotation into the render transform and its
    /// inverse.
    /// </summary>
    public interface IViewportTransformationController
    {
        event ValueChangedHandler<Point> PointOfInterestChanged;

        event ValueChangedHandler<double> ScaleChanged;

        /// <summary>
        /// Raised whenever Transform changes, including on rotation, zoom or pan.
        /// </summary>
        event Action TransformChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the source rotation is tracked.
        /// </summary>
        bool TrackSourceRotation { get; set; }

        Point PointOfInterest { get; set; }

        double Zoom { get; set; }

        Size ViewportSize { get; set; }

        /// <summary>
        /// Viewport size expressed in image units at the current zoom, for example 800 pixels at
        /// zoom 2 gives 400.
        /// </summary>
        Size ScaledViewportSize { get; }

        TransformGroup Transform { get; }

        GeneralTransform InverseTransform { get; }

        /// <summary>
        /// Gets the source rotation.
        /// </summary>
        ImageRotation Rotation { get; }

        /// <summary>
        /// Changes the point of interest according to viewport.
        /// </summary>
        /// <param name="delta">The delta.</param>
        void OffsetPointOfInterestFromViewport(Vector delta);

        /// <summary>
        /// Recentres the point of interest for a new output image size.
        /// </summary>
        void ResetPointOfInterest(Size outputImageSize);

        /// <summary>
        /// Computes the <see cref="InverseTransform"/> of this instance
        /// but using an alternate output size.
        /// </summary>
        /// <param name="outputImageSize">The output image size.</param>
        /// <returns>The result transform.</returns>
        GeneralTransform ComputeInverseTransformFromImageSize(Size outputImageSize);
    }
}
