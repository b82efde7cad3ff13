/*
 * Stores one point as normalized coordinates of the context's input image, 0 to 1 on each axis,
 * and converts between that and absolute coordinates of an input or output image. Setting projects
 * absolute coordinates into the input image through IProjectionContext.TryProject and divides by
 * the input image size. Getting optionally clamps to the unit square, multiplies by the input size
 * and projects from the input image to the target image. Image ids given to the constructor
 * override the context's ids only when they are non-empty, and Changed is raised after each
 * successful set.
 */
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensions;
using System;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// Defines a normalized point tied to an output image.
    /// </summary>
    /// <remarks>
    /// Allows conversions:
    /// <list type="bullet">
    /// <item>
    /// <description>From absolute output image coordinates to normalized coordinates used by correction engines</description>
    /// </item>
    /// <item>
    /// <description>From absolute input image coordinates to normalized coordinates used by correction engines</description>
    /// </item>
    /// <item>
    /// <description>From normalized coordinates used by correction engines to absolute output image coordinates</description>
    /// </item>
    /// <item>
    /// <description>From normalized coordinates used by correction engines to absolute input image coordinates</description>
    /// </item>
    /// </list>
    /// </remarks>
    public class ProjectedPoint : IProjectedPoint
    {
        /// <summary>
        /// Unit square, used both for clamping and for the in-image test; Rect.Contains counts its
        /// edges as inside.
        /// </summary>
        private static readonly Rect NormalizePointLimits = new Rect(0, 0, 1, 1);

        /// <summary>
        /// A null or empty id makes every call fall back to the matching id of the context passed
        /// to that call.
        /// </summary>
        private readonly string inputImageId;
        private readonly string outputImageId;

        /// <summary>
        /// Stays at (0, 0) until one of the set methods succeeds.
        /// </summary>
        private NormalizedPoint normalizedSourcePoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectedPoint"/> class.
        /// </summary>
        /// <param name="inputImageId">The identifier of the input image.</param>
        /// <param name="outputImageId">The identifier of the output image.</param>
        public ProjectedPoint(string inputImageId, string outputImageId)
        {
            this.inputImageId = inputImageId;
            this.outputImageId = outputImageId;
        }

        /// <inheritdoc />
        public event Action Changed;

        /// <inheritdoc />
        public bool IsInImage(IProjectionContext context)
        {
            var outputAbsoluteCoordinate = default(Point);
            var outputNormalizedCoordinates = default(Point);
            // The stored point is projected without clamping, so a point outside the output image
            // fails the unit-square test; a failed projection also gives false.
            return TryGetInOutputAbsoluteCoordinates(context, false, out outputAbsoluteCoordinate) && context.TryConvertToNormalizedCoordinates(GetOutputImageId(context), outputAbsoluteCoordinate, out outputNormalizedCoordinates) &&
                   NormalizePointLimits.Contains(outputNormalizedCoordinates);
        }

        /// <inheritdoc />
        public void SetFromSourceCoordinates(NormalizedPoint sourcePoint)
        {
            // Stored as given, with no range check.
            normalizedSourcePoint = sourcePoint;
            RaiseChanged();
        }

        /// <inheritdoc />
        public NormalizedPoint GetInSourceCoordinates(bool clamped)
        {
            // Clamping affects only the returned copy; the stored point is unchanged.
            return clamped ? ClampPoint(normalizedSourcePoint) : normalizedSourcePoint;
        }

        /// <inheritdoc />
        public bool TryComputeOutputAbsoluteCoordinates(IProjectionContext context, Point inputPoint, bool clamp, out Point outputPoint)
        {
            // Every false return leaves outputPoint at (0, 0).
            outputPoint = default(Point);

            var output = GetOutputImageId(context);
            if (string.IsNullOrEmpty(output))
            {
                return false;
            }

            var normalizedPoint = default(NormalizedPoint);
            // inputPoint is normalized as absolute coordinates of the output image, then projected
            // back. Without clamp, it is rejected if it lies outside the unit square by more than
            // the 0.0001 epsilon.
            if (NormalizedPoint.TryCreateFromAbsoluteCoordinates(inputPoint, output, context, out normalizedPoint)
                && (clamp || normalizedPoint.IsInNormalizeRange()))
            {
                return TryGetInAbsoluteCoordinates(normalizedPoint, context, output, clamp, out outputPoint);
            }

            return false;
        }

        /// <inheritdoc />
        public bool TrySetFromOutputAbsoluteCoordinates(Point outputAbsoluteCoordinates, IProjectionContext context)
        {
            return TrySetFromAbsoluteCoordinates(outputAbsoluteCoordinates, context, GetOutputImageId(context));
        }

        /// <inheritdoc />
        public bool TrySetFromInputAbsoluteCoordinates(Point inputAbsoluteCoordinates, IProjectionContext context)
        {
            return TrySetFromAbsoluteCoordinates(inputAbsoluteCoordinates, context, GetInputImageId(context));
        }

        /// <inheritdoc />
        public bool TryGetInInputAbsoluteCoordinates(IProjectionContext context, bool clamped, out Point point)
        {
            return TryGetInAbsoluteCoordinates(normalizedSourcePoint, context, GetInputImageId(context), clamped, out point);
        }

        /// <inheritdoc />
        public bool TryGetInOutputAbsoluteCoordinates(IProjectionContext context, bool clamped, out Point point)
        {
            return TryGetInAbsoluteCoordinates(normalizedSourcePoint, context, GetOutputImageId(context), clamped, out point);
        }

        private bool TrySetFromAbsoluteCoordinates(Point absoluteCoordinates, IProjectionContext context, string imageId)
        {
            if (string.IsNullOrEmpty(imageId))
            {
                return false;
            }

            // On failure neither the stored point nor any subscriber is touched.
            var coordinateResult = NormalizedPoint.TryCreateFromAbsoluteCoordinates(absoluteCoordinates, imageId, context, out var result);
            if (coordinateResult)
            {
                normalizedSourcePoint = result;
                RaiseChanged();
            }

            return coordinateResult;
        }

        private bool TryGetInAbsoluteCoordinates(NormalizedPoint normalizedPoint, IProjectionContext context, string imageId, bool clamped, out Point point)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Guards the scaling below, which multiplies by these sizes.
            if (context.InputImageSize.Width <= 0 || context.InputImageSize.Height <= 0)
            {
                throw new ArgumentOutOfRangeException("context.InputImageSize");
            }

            if (string.IsNullOrEmpty(imageId))
            {
                point = new Point();
                return false;
            }

            // For example, normalized (0.25, 0.5) with an input size of 800 by 600 gives (200,
            // 300) in the input image, which is then projected to imageId.
            var projected = ((Point)(clamped ? ClampPoint(normalizedPoint) : normalizedPoint)).Scale(context.InputImageSize);
            return context.TryProject(context.InputImageId, projected, imageId, out point);
        }

        private string GetInputImageId(IProjectionContext context)
        {
            return string.IsNullOrEmpty(inputImageId) ? context.InputImageId : inputImageId;
        }

        private string GetOutputImageId(IProjectionContext context)
        {
            return string.IsNullOrEmpty(outputImageId) ? context.OutputImageId : outputImageId;
        }

        private NormalizedPoint ClampPoint(NormalizedPoint point)
        {
            // Clamp is an extension that limits both coordinates to the unit square.
            return ((Point)point).Clamp(NormalizePointLimits);
        }

        private void RaiseChanged()
        {
            Changed?.Invoke();
        }
    }
}
