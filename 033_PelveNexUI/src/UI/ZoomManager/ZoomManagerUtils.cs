/*
 * Static helpers for the pan-and-zoom geometry of an image view. The point of interest is treated
 * as the centre of the visible window, whose size in image units is the viewport size divided by
 * zoom. AbsoluteToRelativePoint and RelativeToAbsolutePoint map that point between image
 * coordinates and a 0..1 fraction of the pan range, and ConstrainPointOfView keeps it inside that
 * range. When orientation is not a multiple of 180, width and height are swapped before any
 * arithmetic. Other helpers compute the fit zoom, the visible rectangle on a thumbnail and the
 * next step on a fixed zoom ladder.
 */
using System;
using System.Linq;
using System.Windows;

namespace PelveNex.UI.UI.ZoomManager
{
    // Collection of utilities to help work with the ZoomManager
    public static class ZoomManagerUtils
    {
        /// <summary>
        /// Maps an absolute point of interest to its place in the pan range: 0 puts the visible
        /// window at the image's left or top edge, and 1 puts it at the right or bottom edge.
        /// </summary>
        public static System.Windows.Point AbsoluteToRelativePoint(System.Windows.Point poi, double zoom, System.Windows.Size imageSize, System.Windows.Size viewportSize, int orientation)
        {
            // apply orientation
            var effectiveViewportSize = new System.Windows.Size(viewportSize.Width, viewportSize.Height);
            System.Windows.Point relativePoi = new System.Windows.Point();

            // A quarter turn such as 90 or 270 swaps the viewport axes. Any value not divisible by
            // 180 counts as turned, including negative ones such as -90.
            if ((orientation % 180) != 0)
            {
                effectiveViewportSize = new System.Windows.Size(viewportSize.Height, viewportSize.Width);
            }

            // if image is smaller than viewport, we use ratio: 0.5
            if (imageSize.Width <= effectiveViewportSize.Width / zoom)
            {
                // The whole image width fits in the window, so there is no pan range. This branch
                // also keeps the denominator below from reaching zero or going negative.
                relativePoi.X = 0.5;
            }
            else
            {
                // Example: image width 1000, viewport 400 and zoom 1 give a 400-unit window and a
                // pan range from 200 to 800. poi.X 500 yields (500 - 200) / 600 = 0.5, and a point
                // left of 200 goes negative until it is clamped to 0 below.
                relativePoi.X = (poi.X - (effectiveViewportSize.Width / zoom) / 2.0) / (imageSize.Width - (effectiveViewportSize.Width / zoom));
            }

            if (imageSize.Height <= effectiveViewportSize.Height / zoom)
            {
                relativePoi.Y = 0.5;
            }
            else
            {
                // Same mapping as for X, using the height of the oriented viewport.
                relativePoi.Y = (poi.Y - (effectiveViewportSize.Height / zoom) / 2) / (imageSize.Height - (effectiveViewportSize.Height / zoom));
            }

            // sanitization
            relativePoi.X = ClampValue(relativePoi.X, 0, 1);
            relativePoi.Y = ClampValue(relativePoi.Y, 0, 1);
            return relativePoi;
        }

        // Restricts a value to be within a specified range.
        public static double ClampValue(double value, double min, double max)
        {
            // A NaN value fails both comparisons and is returned unchanged.
            if (value < min)
            {
                return min;
            }
            return value > max ? max : value;
        }

        /// <summary>
        /// Picks the smaller of the two scale ratios so the whole image fits on both axes. Example:
        /// viewport 800x600 and image 1600x900 give 0.5 and 0.667, so 0.5. Turned 90 degrees, the
        /// ratios become 600/1600 and 800/900, so 0.375.
        /// </summary>
        public static double ComputeFitToScreenZoomValue(System.Windows.Size imageSize, System.Windows.Size viewportSize, int orientation)
        {
            if (!IsSizeValid(imageSize))
            {
                throw new ArgumentException("imageSize is not valid");
            }
            double width = viewportSize.Width / imageSize.Width;
            double height = viewportSize.Height / imageSize.Height;
            if ((orientation % 180) != 0)
            {
                // With the image turned, the viewport height must hold the image width, and the
                // viewport width must hold the image height.
                width = viewportSize.Height / imageSize.Width;
                height = viewportSize.Width / imageSize.Height;
            }
            return height < width ? height : width;
        }

        public static System.Windows.Point ComputeImageCenter(System.Windows.Size imageSize)
        {
            return new System.Windows.Point(imageSize.Width / 2.0, imageSize.Height / 2.0);
        }

        /// <summary>
        /// Scales the point by the size ratio on each axis. Example: old size 1000x800, new size
        /// 500x400 and point (300, 200) give (150, 100).
        /// </summary>
        public static System.Windows.Point ComputePointOfInterest(System.Windows.Size oldImageSize, System.Windows.Size newImageSize, System.Windows.Point pointOfInterest)
        {
            // We use the ratio between the new size and the old size to compute the new point of interest. This is usefull for example when we change the thumbnail size.
            double widthRatio = newImageSize.Width / oldImageSize.Width;
            double heightRatio = newImageSize.Height / oldImageSize.Height;
            return new System.Windows.Point(pointOfInterest.X * widthRatio, pointOfInterest.Y * heightRatio);
        }

        /// <summary>
        /// Returns the visible window drawn on a thumbnail of the image: the viewport's share of
        /// the image, scaled to thumbnail units, divided by zoom and centred on the scaled point of
        /// interest. Example: image 2000x1000, viewport 500x250, thumbnail 200x100, zoom 1 and
        /// point (1000, 500) give a 50x25 rect at (75, 37.5).
        /// </summary>
        public static System.Windows.Rect ComputeViewportRect(System.Windows.Size imageSize, System.Windows.Size viewportSize, System.Windows.Size thumbnailSize, System.Windows.Point pointOfInterest, double zoom, int orientation, bool inImageSpace)
        {
            var orientedImageSize = new System.Windows.Size(imageSize.Width, imageSize.Height);
            var orientedThumbnailSize = new System.Windows.Size(thumbnailSize.Width, thumbnailSize.Height);
            if ((orientation % 180) != 0)
            {
                orientedImageSize = new System.Windows.Size(imageSize.Height, imageSize.Width);
                orientedThumbnailSize = new System.Windows.Size(thumbnailSize.Height, thumbnailSize.Width);
                // The point arrives in unturned axes, so its coordinates are swapped to match the
                // oriented sizes.
                pointOfInterest = new System.Windows.Point(pointOfInterest.Y, pointOfInterest.X);
            }
            double viewportWidth = (viewportSize.Width / orientedImageSize.Width) * orientedThumbnailSize.Width;
            double viewportHeight = (viewportSize.Height / orientedImageSize.Height) * orientedThumbnailSize.Height;
            viewportWidth /= zoom;
            viewportHeight /= zoom;
            double viewportX = (pointOfInterest.X / orientedImageSize.Width) * orientedThumbnailSize.Width;
            double viewportY = (pointOfInterest.Y / orientedImageSize.Height) * orientedThumbnailSize.Height;
            var rect = new Rect(new Point(viewportX - (viewportWidth / 2.0), viewportY - (viewportHeight / 2.0)), new Size(viewportWidth, viewportHeight));
            // A window spilling past the left or top keeps its size and is moved to the edge. One
            // spilling past the right or bottom is trimmed instead.
            if (rect.X < 0.0)
            {
                rect.X = 0.0;
            }
            if (rect.Y < 0.0)
            {
                rect.Y = 0.0;
            }
            if (rect.X > orientedThumbnailSize.Width)
            {
                rect.X = orientedThumbnailSize.Width;
            }
            if (rect.Y > orientedThumbnailSize.Height)
            {
                rect.Y = orientedThumbnailSize.Height;
            }
            // The origin was clamped to the thumbnail size first, so the trimmed width or height
            // cannot become negative.
            if ((rect.X + rect.Width) > orientedThumbnailSize.Width)
            {
                rect.Width = orientedThumbnailSize.Width - rect.X;
            }
            if ((rect.Y + rect.Height) > orientedThumbnailSize.Height)
            {
                rect.Height = orientedThumbnailSize.Height - rect.Y;
            }
            // With inImageSpace set, a turned result is swapped back to unturned axes; otherwise
            // it stays in the oriented axes.
            if (inImageSpace && ((orientation % 180) != 0))
            {
                return new Rect(rect.Y, rect.X, rect.Height, rect.Width);
            }
            return rect;
        }

        // constrains the point of interest in function of the viewport size, zoom and image size
        public static System.Windows.Point ConstrainPointOfView(System.Windows.Point poi, double zoom, System.Windows.Size imageSize, System.Windows.Size viewportSize, int orientation)
        {
            var effectiveViewportSize = new System.Windows.Size(viewportSize.Width, viewportSize.Height);

            // apply orientation
            if ((orientation % 180) != 0)
            {
                effectiveViewportSize = new System.Windows.Size(viewportSize.Height, viewportSize.Width);
            }

            // When the image exactly equals the window, the else branch also lands on the image
            // centre, so using < here rather than <= gives the same result.
            if (imageSize.Width < effectiveViewportSize.Width / zoom)
            {
                poi.X = imageSize.Width / 2;
            }
            else
            {
                // The right-edge check runs first. Because the image is at least as wide as the
                // window here, its result is never below half the window, so the left-edge check
                // cannot undo it.
                if (poi.X + (effectiveViewportSize.Width / zoom) / 2 > imageSize.Width)
                {
                    poi.X = imageSize.Width - (effectiveViewportSize.Width / zoom) / 2;
                }

                if (poi.X - (effectiveViewportSize.Width / zoom) / 2 < 0)
                {
                    poi.X = (effectiveViewportSize.Width / zoom) / 2;
                }
            }

            if (imageSize.Height < effectiveViewportSize.Height / zoom)
            {
                poi.Y = imageSize.Height / 2;
            }
            else
            {
                if (poi.Y + (effectiveViewportSize.Height / zoom) / 2 > imageSize.Height)
                {
                    poi.Y = imageSize.Height - (effectiveViewportSize.Height / zoom) / 2;
                }

                if (poi.Y - (effectiveViewportSize.Height / zoom) / 2 < 0)
                {
                    poi.Y = (effectiveViewportSize.Height / zoom) / 2;
                }
            }

            return poi;
        }

        public static bool IsPointInsideImage(System.Windows.Point pointOfInterest, System.Windows.Size imageSize)
        {
            // Points on the edges count as inside.
            return pointOfInterest.X >= 0 &&
                   pointOfInterest.X <= imageSize.Width &&
                   pointOfInterest.Y >= 0 &&
                   pointOfInterest.Y <= imageSize.Height;
        }

        public static bool IsSizeValid(System.Windows.Size size)
        {
            // Only an exact zero in either dimension is rejected; negative or NaN dimensions pass.
            return (size.Width != 0.0) && (size.Height != 0.0);
        }

        // Converts a relative point (between 0 and 1) into the absolute position point 
        // if image is smaller than viewport, the image will be centered
        public static System.Windows.Point RelativeToAbsolutePoint(System.Windows.Point poi, double zoom, System.Windows.Size imageSize, System.Windows.Size viewportSize, int orientation)
        {
            // apply orientation
            var effectiveViewportSize = new System.Windows.Size(viewportSize.Width, viewportSize.Height);
            // This is the inverse of AbsoluteToRelativePoint. The fraction is clamped to 0..1
            // before use, so the result stays within the pan range.
            System.Windows.Point absolutePoi = new System.Windows.Point();

            if ((orientation % 180) != 0)
            {
                effectiveViewportSize = new System.Windows.Size(viewportSize.Height, viewportSize.Width);
            }
            
            // sanitization
            poi.X = ClampValue(poi.X, 0, 1);
            poi.Y = ClampValue(poi.Y, 0, 1);

            // if image is smaller than viewport, we center point horizontally
            if (imageSize.Width <= (effectiveViewportSize.Width / zoom))
            {
                // There is no pan range on this axis, so the point sits at the image centre
                // whatever the fraction.
                absolutePoi.X = imageSize.Width / 2;
            }
            else
            {
                // Example: image width 1000, viewport 400 and zoom 1: fraction 0.25 gives 200 +
                // 0.25 * 600 = 350.
                absolutePoi.X = (effectiveViewportSize.Width / zoom) / 2 + poi.X * (imageSize.Width - (effectiveViewportSize.Width / zoom));
            }

            // if image is smaller than viewport, we center point vertically
            if (imageSize.Height <= (effectiveViewportSize.Height / zoom))
            {
                absolutePoi.Y = imageSize.Height / 2;
            }
            else
            {
                absolutePoi.Y = (effectiveViewportSize.Height / zoom) / 2 + poi.Y * (imageSize.Height - (effectiveViewportSize.Height / zoom));
            }

            return absolutePoi;
        }

        public static void ConnectZoomManagers(ZoomManager zoomManager1, ZoomManager zoomManager2)
        {
            // Calls Connect on each manager with the other, so a single call wires up both
            // directions; DisconnectZoomManagers mirrors this with Disconnect.
            zoomManager1.Connect(zoomManager2);
            zoomManager2.Connect(zoomManager1);
        }

        public static void DisconnectZoomManagers(ZoomManager zoomManager1, ZoomManager zoomManager2)
        {
            zoomManager1.Disconnect(zoomManager2);
            zoomManager2.Disconnect(zoomManager1);
        }

        /// <summary>
        /// Moves a zoom factor by a number of steps along a fixed ladder of standard values with
        /// the fit value added. Negative steps zoom out, positive steps zoom in, and zero leaves
        /// the factor unchanged. The candidates are sorted on each use, so fitValue may fall
        /// anywhere in the ladder.
        /// </summary>
        public static double MatchNextZoomValue(double zoomFactor, double steps, double fitValue)
        {
            var standardZoomValues = new[] {fitValue, 
                0.01, 0.02, 0.03, 0.04, 0.05, 0.06, 0.07, 0.08, 0.09, 
                0.10, 0.12, 0.14, 0.16, 0.18,
                0.20, 0.22, 0.25, 0.28, 0.30, 0.35,
                0.40, 0.45, 0.50, 0.55, 0.60, 0.70,
                0.80, 0.90, 1.00, 1.20, 1.40, 1.60,
                1.80, 2.00, 2.50, 3.00, 3.50, 4.00,
                5.00, 6.00, 7.00, 8.00, 10.0, 12.0,
                14.0, 16.0};

            // Zooming out stops at 0.01, the lowest fixed value, and needs at least one ladder
            // entry below the factor.
            if ((steps < 0) && (zoomFactor != standardZoomValues[1]) && standardZoomValues.Any(z => z < zoomFactor)) // we scroll UP (zoom out)
            {
                var lowerThanCurrentValues = standardZoomValues.Where(z => z < zoomFactor).OrderByDescending(z => z);

                // If there are fewer lower values than steps, the list wraps to the nearest lower
                // value. The guard above ensures at least one value is lower than zoomFactor.
                if ((lowerThanCurrentValues.Count() <= (-steps - 1)))
                {
                    return lowerThanCurrentValues.First();
                }
                // Example: zoomFactor 1.0, steps -2 and fitValue 0.33: lower values descend 0.90,
                // 0.80, and so on, so index 1 gives 0.80. Fractional steps are truncated after
                // Math.Max, and a magnitude below 1 counts as one step.
                return lowerThanCurrentValues.ElementAt((int) Math.Max(-steps, 1) - 1);
            }

            // Zooming in stops at 16.0, the last ladder entry.
            if ((steps > 0) && (zoomFactor != standardZoomValues[standardZoomValues.Count() - 1]) && standardZoomValues.Any(z => z > zoomFactor)) // we scroll DOWN (zoom in)
            {
                var higherThanCurrentValues = standardZoomValues.Where(z => z > zoomFactor).OrderBy(z => z);
                // As when zooming out, too many steps fall back to the nearest higher value.
                if ((higherThanCurrentValues.Count() <= (steps - 1)))
                {
                    return higherThanCurrentValues.First();
                }
                // Example: zoomFactor 1.0 and steps 3 give 1.20, 1.40, 1.60, so the result is
                // 1.60.
                return higherThanCurrentValues.ElementAt((int) Math.Max(steps, 1) - 1);
            }

            // Reached for zero steps, at either end of the ladder, or when no ladder value lies
            // beyond the factor in the requested direction.
            return zoomFactor; // matching standards zoom factors is not needed
        }
    }
}
