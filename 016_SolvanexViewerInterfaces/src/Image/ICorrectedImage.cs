using System;
using System.Windows;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;

namespace Solvanex.Viewer.Interfaces.Image
{
    /// <summary>
    /// Raised when the coordinate converter changes, so earlier projected points must be
    /// recomputed.
    /// </summary>
    public delegate void GeometryUpdatedHandler();

    /// <summary>
    /// Represents an image corrected in real time.
    /// </summary>
    public interface ICorrectedImage : ISourceImage
    {
        /// <summary>
        /// Occurs when output size changes.
        /// </summary>
        event Action<Size> OutputSizeChanged;

        /// <summary>
        /// Occurs when the coordinates converter changed.
        /// </summary>
        event GeometryUpdatedHandler GeometryUpdated;

        /// <summary>
        /// Occurs when correction metadata are computed.
        /// </summary>
        event Action<Size> Initialized;

        /// <summary>
        /// Gets a value indicating whether correction metadata are computed.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Gets output image size.
        /// </summary>
        Size OutputSize { get; }

        /// <summary>
        /// Adds a preview target.
        /// </summary>
        /// <param name="targetRequest">The target request.</param>
        void AddTarget(ITargetRequest targetRequest);

        /// <summary>
        /// Removes a preview target.
        /// </summary>
        /// <param name="targetRequest">The target request.</param>
        void RemoveTarget(ITargetRequest targetRequest);

        /// <summary>
        /// Projects a point from the input image to the output image 
        /// and translate it to absolute coordinates.
        /// </summary>
        /// <param name="point">
        /// The point to project in absolute coordinates.
        /// </param>
        /// <returns>
        /// The projected point in absolute ocordinates.
        /// </returns>
        Point ProjectAbsolutePointFromInputToOutput(Point point);

        /// <summary>
        /// Projects a point from the output image to the input image 
        /// and translate it to absolute coordinates.
        /// </summary>
        /// <param name="point">
        /// The point to project in absolute coordinates.
        /// </param>
        /// <returns>
        /// The projected point in absolute ocordinates.
        /// </returns>
        Point ProjectAbsolutePointFromOutputToInput(Point point);

        /// <summary>
        /// Projects a point from the input image to the output image 
        /// and translate it to normalized coordinates.
        /// </summary>
        /// <param name="point">
        /// The point to project in normalized coordinates.
        /// </param>
        /// <returns>
        /// The projected point in normalized ocordinates.
        /// </returns>
        Point ProjectNormalizedPointFromInputToOutput(Point point);

        /// <summary>
        /// Projects a point from the output image to the input image 
        /// and translate it to normalized coordinates.
        /// </summary>
        /// <param name="point">
        /// The point to project in normalized coordinates.
        /// </param>
        /// <returns>
        /// The projected point in normalized ocordinates.
        /// </returns>
        Point ProjectNormalizedPointFromOutputToInput(Point point);

        /// <summary>
        /// Updates the corrected image.
        /// </summary>
        /// <param name="targetRequest">The target request.</param>
        /// <param name="priority">The update priority.</param>
        /// <param name="imageChangedHandler">The handler called when the image changed.</param>
        void RequestUpdate(ITargetRequest targetRequest, ProcessingPriority priority, Solvanex.Preview.Interfaces.Scheduler.ImageChangedHandler imageChangedHandler);
    }
}
