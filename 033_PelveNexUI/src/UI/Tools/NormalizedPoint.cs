using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensions;
using System;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// Defines normalized coordinates in the image area.
    /// </summary>
    public struct NormalizedPoint : IEquatable<Point>
    {
        /// <summary>
        /// The unit square. Coordinates within it lie inside the image.
        /// </summary>
        private static readonly Rect ValidNormalizeArea = new Rect(0, 0, 1, 1);

        /// <summary>
        /// The implicit conversions below do no validation, so any value may be held. Use
        /// IsInNormalizeRange to check it.
        /// </summary>
        private readonly Point point;

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalizedPoint"/> struct.
        /// </summary>
        /// <param name="x">The x-coordinate of the point.</param>
        /// <param name="y">The y-coordinate of the point.</param>
        public NormalizedPoint(double x, double y) : this(new Point(x, y))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NormalizedPoint"/> struct.
        /// </summary>
        /// <param name="point">A point containing the two normalized coordinates.</param>
        public NormalizedPoint(Point point)
        {
            this.point = point;
        }

        /// <summary>
        /// Converts a normalized point to a <see cref="Point"/>.
        /// </summary>
        /// <param name="instance">The normalized point.</param>
        /// <returns>
        /// The <see cref="Point"/> corresponding to the normalized point.
        /// </returns>
        public static implicit operator Point(NormalizedPoint instance) => instance.point;

        /// <summary>
        /// Converts a <see cref="Point"/> to a normalized point.
        /// </summary>
        /// <param name="instance">The point.</param>
        /// <returns>
        /// The normalized point corresponding to the <see cref="Point"/>.
        /// </returns>
        public static implicit operator NormalizedPoint(Point instance) => new NormalizedPoint(instance);

        /// <summary>
        /// Tries to create a normalized point from absolute coordinates.
        /// </summary>
        /// <param name="absoluteCoordinates">The absolute coordinates.</param>
        /// <param name="imageId">The identifier of the image containing the point.</param>
        /// <param name="context">The projection context.</param>
        /// <param name="normalizedCoordinates">The normalized coordinates.</param>
        /// <returns>
        /// <c>true</c> if the normalized point could be created; <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">The context cannot be <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The width and the height of the input image size must be greater than 0.</exception>
        public static bool TryCreateFromAbsoluteCoordinates(Point absoluteCoordinates, string imageId, IProjectionContext context, out NormalizedPoint normalizedCoordinates)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // A zero size is rejected because the normalization below divides by it.
            if (context.InputImageSize.Width.Equals(0) || context.InputImageSize.Height.Equals(0))
            {
                throw new ArgumentOutOfRangeException("context.InputImageSize");
            }

            // Null or empty id, or a failed projection into the input image, gives false and a
            // (0,0) point.
            if (string.IsNullOrEmpty(imageId) || !context.TryProject(imageId, absoluteCoordinates, context.InputImageId, out var output))
            {
                normalizedCoordinates = new NormalizedPoint();
                return false;
            }

            // Scaling by the reciprocal of the input image size. For example, with a 4000 by 3000
            // input, (2000, 750) becomes (0.5, 0.25).
            var normalizeSize = new Size(1 / context.InputImageSize.Width, 1 / context.InputImageSize.Height);
            normalizedCoordinates = output.Scale(normalizeSize);
            return true;
        }

        /// <summary>
        /// Tries to create a normalized point from normalized coordinates.
        /// </summary>
        /// <param name="imageNormalizedCoordinates">The normalized coordinates.</param>
        /// <param name="imageId">The identifier of the image containing the point.</param>
        /// <param name="context">The projection context.</param>
        /// <param name="normalizedCoordinates">The normalized coordinates.</param>
        /// <returns>
        /// <c>true</c> if the normalized point could be created; <c>false</c> otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">The context cannot be <c>null</c>.</exception>
        public static bool TryCreateFromNormalizedCoordinates(NormalizedPoint imageNormalizedCoordinates, string imageId, IProjectionContext context, out NormalizedPoint normalizedCoordinates)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Turns the coordinates into absolute ones for the given image, then reprojects them
            // into input-normalized coordinates.
            if (string.IsNullOrEmpty(imageId) || !context.TryConvertToAbsoluteCoordinates(imageId, imageNormalizedCoordinates, out var absoluteCoordinates))
            {
                normalizedCoordinates = new NormalizedPoint();
                return false;
            }

            // Any failure in that reprojection also gives false.
            return TryCreateFromAbsoluteCoordinates(absoluteCoordinates, imageId, context, out normalizedCoordinates);
        }

        /// <inheritdoc />
        public bool Equals(Point other)
        {
            // Exact comparison of the double coordinates, with no tolerance.
            return Point.Equals(point, other);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return point.ToString();
        }

        /// <summary>
        /// Determines whether normalized point is in valid normalize area.
        /// </summary>
        /// <param name="epsilon">The epsilon to take care of small margin exceedings.</param>
        /// <returns><c>true</c> if in valid, <c>false</c> otherwise.</returns>
        public bool IsInNormalizeRange(double epsilon = 0.0001)
        {
            // The default epsilon tolerates small overshoot past 0 or 1 from rounding.
            return ValidNormalizeArea.Contains(this, epsilon);
        }
    }
}
