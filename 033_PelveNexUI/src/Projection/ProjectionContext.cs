/*
 * Bundles an input image size with a point converter and an ellipse converter, and forwards
 * projections and normalized/absolute conversions to them. Two contexts are equal when they hold
 * the same converter instances, compared by reference, and the same image size, which lets a
 * caller detect whether anything changed. A projected ellipse is rebuilt from points taken from
 * the projected result before it is returned. Projection fails when either resulting radius or the
 * angle is NaN.
 */
namespace PelveNex.UI.Projection
{
    using System;
    using System.Windows;

    using LandeZa.OpticsPro.DopCommon;
    using LandeZa.OpticsPro.DopCommon.Extensions;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Metadata;

    using PelveNex.CorrectionEngine.Interfaces.Coordinates;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;

    using PostSharp.Patterns.Contracts;

    public class ProjectionContext
    {
        private readonly IPointCoordinatesConverter pointCoordinatesConverter;

        private readonly IEllipseCoordinatesConverter ellipseCoordinatesConverter;

        /// <summary>
        /// GetImageSize runs before the main constructor and throws when the item is null or its
        /// source is not an IDopMetadataHolder.
        /// </summary>
        public ProjectionContext(IDopItem item, IPointCoordinatesConverter pointCoordinatesConverter, IEllipseCoordinatesConverter ellipseCoordinatesConverter) : this(GetImageSize(item), pointCoordinatesConverter, ellipseCoordinatesConverter)
        {
        }

        public ProjectionContext(Size inputImageSize, [NotNull] IPointCoordinatesConverter pointCoordinatesConverter, [NotNull] IEllipseCoordinatesConverter ellipseCoordinatesConverter)
        {
            this.InputImageSize = inputImageSize;
            this.pointCoordinatesConverter = pointCoordinatesConverter;
            this.ellipseCoordinatesConverter = ellipseCoordinatesConverter;
        }

        public Size InputImageSize { get; private set; }

        public string InputImageId
        {
            get
            {
                // Both ids are static values of CoordinatesConverterBase, so every context returns
                // the same pair.
                return PelveNex.CorrectionEngine.Coordinates.CoordinatesConverterBase.InputImageIdentifier;
            }
        }

        public string OutputImageId
        {
            get
            {
                return PelveNex.CorrectionEngine.Coordinates.CoordinatesConverterBase.OutputImageIdentifier;
            }
        }

        public override bool Equals(object obj)
        {
            var projectionParameters = obj as ProjectionContext;
            // The == on the interface-typed converters compares references, so two distinct but
            // equivalent converters make the contexts unequal.
            return projectionParameters != null && projectionParameters.pointCoordinatesConverter == this.pointCoordinatesConverter
                   && projectionParameters.ellipseCoordinatesConverter == this.ellipseCoordinatesConverter
                   && projectionParameters.InputImageSize == this.InputImageSize;
        }

        public override int GetHashCode()
        {
            // Hashes the same three values that Equals compares, so equal contexts hash equally.
            return new { this.pointCoordinatesConverter, this.ellipseCoordinatesConverter, this.InputImageSize }.GetHashCode();
        }

        public bool TryProject(string inputId, INormalizedEllipse ellipse, string outputId, out INormalizedEllipse projectedEllipse)
        {
            // If the converter fails, false is returned and projectedEllipse keeps whatever the
            // converter assigned.
            if (this.ellipseCoordinatesConverter.TryProject(inputId, ellipse, outputId, out projectedEllipse))
            {
                Point boundingRectRightRectangleTop;
                Point boundingRectRightRectangleProjectedMiddleRight;
                Point boundingRectRightRectangleBottom;
                double angleInRadians = ellipse.Angle;
                // GetPoints is called on the projected ellipse with the input ellipse's angle,
                // which it may overwrite through the ref parameter.
                projectedEllipse.GetPoints(ref angleInRadians, out boundingRectRightRectangleTop, out boundingRectRightRectangleProjectedMiddleRight, out boundingRectRightRectangleBottom);

                // The projected ellipse is changed in place: the first point becomes the center,
                // RadiusA is its distance to the second point and RadiusB its distance to the
                // third. For example, points (0,0) and (3,4) give RadiusA 5.
                projectedEllipse.RadiusA = (boundingRectRightRectangleProjectedMiddleRight - boundingRectRightRectangleTop).Length;
                projectedEllipse.RadiusB = (boundingRectRightRectangleBottom - boundingRectRightRectangleTop).Length;
                projectedEllipse.Center = boundingRectRightRectangleTop;
                projectedEllipse.Angle = angleInRadians;
                // Success also requires that neither radius nor the angle came out as NaN.
                return !double.IsNaN(projectedEllipse.RadiusA) && !double.IsNaN(projectedEllipse.RadiusB) && !double.IsNaN(projectedEllipse.Angle);
            }

            return false;
        }

        public bool TryProject(string inputId, Point inputPoint, string outputId, out Point outputPoint)
        {
            return this.pointCoordinatesConverter.TryProject(inputId, inputPoint, outputId, out outputPoint);
        }

        public bool TryConvertToAbsoluteCoordinates(string referenceId, Point normalizedCoordinates, out Point absoluteCoordinates)
        {
            return this.pointCoordinatesConverter.TryConvertToAbsoluteCoordinates(referenceId, normalizedCoordinates, out absoluteCoordinates);
        }

        public bool TryConvertToNormalizedCoordinates(string referenceId, Point absoluteCoordinates, out Point normalizedCoordinates)
        {
            return this.pointCoordinatesConverter.TryConvertToNormalizedCoordinates(referenceId, absoluteCoordinates, out normalizedCoordinates);
        }

        internal static Size GetImageSize(IDopItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            var imageSource = item.Source as IDopMetadataHolder;
            if (imageSource == null)
            {
                throw new ArgumentException("item.Source must be a IDopMetadataHolder");
            }

            // A missing width or height becomes 0, and fractional values are truncated, so 1023.9
            // becomes 1023.
            return new Size((int)imageSource.Metadata.Width.GetValueOrDefault(), (int)imageSource.Metadata.Height.GetValueOrDefault());
        }
    }
}
