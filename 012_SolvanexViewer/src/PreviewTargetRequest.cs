/*
 * Works out which part of the corrected output the preview should process, and at what scale, from
 * the current viewport transform. UpdateRequest has to be called with the output image size before
 * RequestedScale and RequestedRegion mean anything. It derives the scale from the zoom, maps the
 * viewport back into image coordinates, widens that rectangle to tile boundaries and stores it as
 * a Region. Each new Region replaces the previous one, which is then disposed.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Solvanex.Preview.Interfaces;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer
{
    public class PreviewTargetRequest : ITargetRequest, IDisposable
    {
        private const int TargetPriority = 10;

        private readonly int tileSideSize;
        private readonly IViewportTransformationController viewportTransformationController;
        private IRegion requestedRegion;

        public PreviewTargetRequest([NotNull] IViewportTransformationController viewportTransformationController, int tileSideSize)
        {
            this.viewportTransformationController = viewportTransformationController;
            this.tileSideSize = tileSideSize;
        }

        public int Priority
        {
            get { return TargetPriority; }
        }

        public uint RequestedScale { get; private set; }

        public IRegion RequestedRegion
        {
            get
            {
                return requestedRegion;
            }
            private set
            {
                var previousRequestedRegion = requestedRegion;
                requestedRegion = value;
                // The old region is disposed only after the new one is stored, so the property
                // never returns a disposed region.
                DisposeRegion(previousRequestedRegion);
            }
        }

        public void UpdateRequest(System.Drawing.Size size)
        {
            RequestedScale = ComputeProcessingScale();
            Rect roi = ComputeProcessingRoi(size);
            roi = AdjustRoiToTiles(roi, size);
            // When no inverse transform is available the rectangle is empty, and the whole image
            // is requested through Region.FullRoi.
            RequestedRegion = roi != Rect.Empty ? new Region((int)roi.X, (int)roi.Y, (int)roi.Width, (int)roi.Height) : Region.FullRoi;
        }

        public void Dispose()
        {
            DisposeRegion(requestedRegion);
            requestedRegion = null;
        }

        private void DisposeRegion(IRegion region)
        {
            var disposableRegion = region as IDisposable;
            if (disposableRegion != null)
            {
                disposableRegion.Dispose();
            }
        }

        private uint ComputeProcessingScale()
        {
            // The cast truncates the result. Zoom 1 gives 1/1.26 ≈ 0.79, which becomes 0. Zoom
            // 0.24 gives 1/0.5 = 2. Zoom 0.1 gives 1/0.36 ≈ 2.78, which becomes 2.
            return (uint)(1d / (viewportTransformationController.Zoom + 0.26));
        }

        private Rect ComputeProcessingRoi(System.Drawing.Size size)
        {
            GeneralTransform transform = viewportTransformationController.ComputeInverseTransformFromImageSize(new Size(size.Width, size.Height));
            if (transform != null)
            {
                return transform.TransformBounds(new Rect(new Point(0, 0), viewportTransformationController.ViewportSize));
            }
            return Rect.Empty;
        }

        private Rect AdjustRoiToTiles(Rect roi, System.Drawing.Size outputSize)
        {
            if (roi == Rect.Empty)
            {
                return roi;
            }

            // The corner snaps down to a multiple of the tile size and is clamped at 0. With tiles
            // of 256, X 300 becomes 256 and X −100 becomes 0.
            Point topLeft = new Point(Math.Max(0, roi.X - roi.X % tileSideSize), Math.Max(0, roi.Y - roi.Y % tileSideSize));
            // When the ROI starts left of or above zero, the part outside the image is dropped
            // from the size. X −100 with width 500 gives a width of 400.
            double width = roi.X < 0 ? roi.X + roi.Width : roi.Width;
            double height = roi.Y < 0 ? roi.Y + roi.Height : roi.Height;
            // The size is rounded up to a tile multiple, one more tile is added, and the result is
            // clamped to the output size. With tile 256, left 256 and width 500: 256 − 244 = 12,
            // so the edge is 256 + 256 + 500 + 12 = 1024 before clamping.
            Point bottomRight = new Point(Math.Min(outputSize.Width, tileSideSize + topLeft.X + width + (tileSideSize - width % tileSideSize)), Math.Min(outputSize.Height, tileSideSize + topLeft.Y + height + (tileSideSize - height % tileSideSize)));

            return new Rect(topLeft, bottomRight);
        }
    }
}
