/*
 * Edits a crop rectangle in normalized image coordinates, where (0,0,1,1) is the whole image.
 * BuildRect is the entry point for a drag: it either moves the whole rectangle and pushes it back
 * inside with ValidateRectanglePos, or builds a new rectangle from a fixed and a moving corner.
 * When a ratio is set, it passes that rectangle to ApplyConstraint, which clamps it and sends it
 * to one of the private Constraint* methods. Those methods convert between normalized width and
 * height through the image aspect, so the crop keeps the requested pixel ratio. ComputeRatio
 * supplies that ratio, and the IsUnit, IsTooBig and IsTooSmall checks test the result.
 */
using System;
using System.Windows;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Helpers;

namespace Solvanex.Correction.Crop.PreviewTools
{
    public class CropHelper
    {
        /// <summary>
        /// The whole image in normalized coordinates. It is the reference for the unit checks and
        /// the clamping bound in BuildRect when no ratio applies.
        /// </summary>
        private static readonly Rect UnitRect = new Rect(0, 0, 1, 1);

        /// <summary>
        /// Says which corner or edge of the rectangle is being dragged, measured against the fixed
        /// corner after the drag. This lets a handle dragged across the opposite side be treated as
        /// the mirrored handle.
        /// </summary>
        public enum RectangleSide
        {
            TopRight,
            BottomRight,
            BottomLeft,
            TopLeft,
            Top,
            Bottom,
            Left,
            Right
        }

        public static bool IsUnit(Rect rect)
        {
            return UnitRect.Equals(rect);
        }

        /// <summary>
        /// True when any part of the rectangle lies outside the unit rectangle. An empty rectangle
        /// never counts as too big here.
        /// </summary>
        public static bool IsTooBig(Rect rect)
        {
            return !UnitRect.Contains(rect);
        }

        /// <summary>
        /// Width and height are the image's pixel size, so 32/width is 32 pixels in normalized
        /// units. For width 1600 the minimum is 0.02, and a rect width of 0.015 is too small. A
        /// zero dimension logs a warning and reports too small instead of dividing by zero.
        /// </summary>
        public static bool IsTooSmall(Rect rect, double width, double height)
        {
            if (width.Equals(0) || height.Equals(0))
            {
                Log.Helper.Addins().Warn("CropHelper => IsTooSmall : Invalid size");
                return true;
            }
            double minWidthUnitRect = 32.0/width;
            double minHeightUnitRect = 32.0/height;

            return rect.Width < minWidthUnitRect || rect.Height < minHeightUnitRect;
        }

        /// <summary>
        /// Does nothing unless ratio &gt; 0. Otherwise it first clamps the rectangle on one axis to
        /// [0,1], keeping the opposite edge, and then fits the other dimension to the ratio for the
        /// dragged side. The ratio may be inverted on the way, and the inverted local value is what
        /// the Constraint* methods receive.
        /// </summary>
        public static void ApplyConstraint(ref Rect rect, double imageRatio, RectangleSide constraint, double ratio)
        {
            // if Crop existe
            if (ratio > 0)
            {
                // Only corner drags can flip the ratio's orientation. When it flips, height is the
                // given dimension and width is derived, so Y is clamped below; otherwise X is
                // clamped.
                var fromInversedRatio = (constraint == RectangleSide.BottomLeft ||
                                        constraint == RectangleSide.BottomRight ||
                                        constraint == RectangleSide.TopLeft ||
                                        constraint == RectangleSide.TopRight)
                                        && InverseRatioIfNeeded(rect, ref ratio, imageRatio);
                // check validity in y case :
                if (fromInversedRatio)
                {
                    // Moving the top edge to 0 keeps the bottom edge where it was. Height becomes
                    // the old bottom, so the rectangle only shrinks.
                    if (rect.Y < 0)
                    {
                        double tmpBottom = rect.Bottom;
                        rect.Y = 0;
                        rect.Height = tmpBottom;
                    }
                    else if (rect.Y + rect.Height > 1)
                    {
                        double tmpTop = rect.Top;
                        rect.Height = Math.Max(0, 1 - tmpTop);
                    }
                }

                // check validity in x case :
                else
                {
                    // Same clamp on the horizontal axis: a left edge below 0 is set to 0 with the
                    // right edge kept. A right edge past 1 is cut back to 1, with width never
                    // negative.
                    if (rect.X < 0)
                    {
                        double tmpRight = rect.Right;
                        rect.X = 0;
                        rect.Width = tmpRight;
                    }
                    else if (rect.X + rect.Width > 1)
                    {
                        double tmpLeft = rect.Left;
                        rect.Width = Math.Max(0, 1 - tmpLeft);
                    }
                }

                // adapt rectangle, depending on user action
                switch (constraint)
                {
                    case RectangleSide.TopRight:
                        ConstraintTopRight(ref rect, ratio, imageRatio, fromInversedRatio);
                        break;
                    case RectangleSide.BottomRight:
                        ConstraintBottomRight(ref rect, ratio, imageRatio, fromInversedRatio);
                        break;
                    case RectangleSide.BottomLeft:
                        ConstraintBottomLeft(ref rect, ratio, imageRatio, fromInversedRatio);
                        break;
                    case RectangleSide.TopLeft:
                        ConstraintTopLeft(ref rect, ratio, imageRatio, fromInversedRatio);
                        break;
                    case RectangleSide.Top:
                        ConstraintTop(ref rect, ratio, imageRatio);
                        break;
                    case RectangleSide.Bottom:
                        ConstraintBottom(ref rect, ratio, imageRatio);
                        break;
                    case RectangleSide.Right:
                        ConstraintRight(ref rect, ratio, imageRatio);
                        break;
                    case RectangleSide.Left:
                        ConstraintLeft(ref rect, ratio, imageRatio);
                        break;
                }
            }
        }

        /// <summary>
        /// Keep rectangle in unit area.
        /// </summary>
        /// <param name="rect">The rectangle.</param>
        /// <returns>The validate rectangle</returns>
        public static Rect ValidateRectanglePos(Rect rect)
        {
            // Works on a copy and only moves the rectangle; its size never changes. Each offset is
            // computed from the copy as moved so far.
            var validate = new Rect(rect.Location, rect.Size);
            // first part of the func, fix negative values

            var xOffset = (rect.X < 0) ? -rect.X : 0;
            var yOffset = (rect.Y < 0) ? -rect.Y : 0;
            validate.Offset(xOffset, yOffset);
            // second part of the func, dont allow going upper than 100%

            xOffset = (rect.X > 1) ? 1 - rect.X : 0;
            yOffset = (rect.Y > 1) ? 1 - rect.Y : 0;
            validate.Offset(xOffset, yOffset);
            // third part of the func, avoid the result rect to go out the image

            var tmpX = 1 - validate.X - validate.Width;
            // These are the distances left before the right and bottom edges reach 1; a negative
            // value is an overflow.
            var tmpY = 1 - validate.Y - validate.Height;

            // Each negative gap becomes a shift back. For example, X=1.3 with W=0.2 is first moved
            // to X=1.0, then the gap 1-1-0.2=-0.2 moves it to X=0.8.
            xOffset = tmpX < 0 ? tmpX : 0;
            yOffset = tmpY < 0 ? tmpY : 0;
            validate.Offset(xOffset, yOffset);
            return validate;
        }

        /// <summary>
        /// Turns a handle drag into a new normalized rectangle. The offset is in the same
        /// normalized units as inRect. Width/height is used only as the image aspect passed on to
        /// ApplyConstraint. Unknown handles return inRect unchanged.
        /// </summary>
        public static Rect BuildRect(
            Rect inRect,
            double ratio,
            double width,
            double height,
            Vector offset,
            CropToolContext.CropHandle handle)
        {
            // An empty input stays empty, so the corner lookups below never run on Rect.Empty.
            if (inRect == Rect.Empty)
                return Rect.Empty;

            // fixed corner stays in place, moving corner follows the user
            Point fixedCorner, movingCorner;
            RectangleSide rectSide;
            switch (handle)
            {
                case CropToolContext.CropHandle.Line0:
                case CropToolContext.CropHandle.Line1:
                case CropToolContext.CropHandle.Line2:
                case CropToolContext.CropHandle.Line3:
                case CropToolContext.CropHandle.InsideRect:
                    // move the whole rectangle
                    offset.X = inRect.Width < 1 ? offset.X : 0;
                    offset.Y = inRect.Height < 1 ? offset.Y : 0;
                    // A rectangle that already spans the full width or height cannot move on that
                    // axis, so that offset part is dropped. The moved rectangle is then pushed
                    // back inside the image, keeping its size.
                    return ValidateRectanglePos(Rect.Offset(inRect, offset));
                case CropToolContext.CropHandle.HandleTopLeft:
                    fixedCorner = inRect.BottomRight;
                    movingCorner = inRect.TopLeft + offset;
                    // The new side depends on where the moving corner lands compared with the
                    // fixed corner. For example, dragging the top-left handle to the right of the
                    // right edge and below the bottom edge yields BottomRight. The same pattern
                    // repeats for the other three corners.
                    if (movingCorner.X > inRect.Right)
                        rectSide = movingCorner.Y < inRect.Bottom ? RectangleSide.TopRight : RectangleSide.BottomRight;
                    else
                        rectSide = movingCorner.Y > inRect.Bottom ? RectangleSide.BottomLeft : RectangleSide.TopLeft;
                    break;
                case CropToolContext.CropHandle.HandleTopRight:
                    fixedCorner = inRect.BottomLeft;
                    movingCorner = inRect.TopRight + offset;
                    if (movingCorner.X < inRect.Left)
                        rectSide = movingCorner.Y < inRect.Bottom ? RectangleSide.TopLeft : RectangleSide.BottomLeft;
                    else
                        rectSide = movingCorner.Y > inRect.Bottom ? RectangleSide.BottomRight : RectangleSide.TopRight;
                    break;
                case CropToolContext.CropHandle.HandleBottomRight:
                    fixedCorner = inRect.TopLeft;
                    movingCorner = inRect.BottomRight + offset;
                    if (movingCorner.X < inRect.Left)
                        rectSide = movingCorner.Y > inRect.Top ? RectangleSide.BottomLeft : RectangleSide.TopLeft;
                    else
                        rectSide = movingCorner.Y < inRect.Top ? RectangleSide.TopRight : RectangleSide.BottomRight;
                    break;
                case CropToolContext.CropHandle.HandleBottomLeft:
                    fixedCorner = inRect.TopRight;
                    movingCorner = inRect.BottomLeft + offset;
                    if (movingCorner.X > inRect.Right)
                        rectSide = movingCorner.Y > inRect.Top ? RectangleSide.BottomRight : RectangleSide.TopRight;
                    else
                        rectSide = movingCorner.Y < inRect.Top ? RectangleSide.TopLeft : RectangleSide.BottomLeft;
                    break;
                case CropToolContext.CropHandle.HandleTop:
                    fixedCorner = inRect.BottomRight;
                    movingCorner = inRect.TopLeft + new Vector(0, offset.Y);
                    // Edge handles move one coordinate only, so the other dimension stays that of
                    // inRect. Dragging the top edge below the bottom edge is reported as Bottom.
                    rectSide = movingCorner.Y > fixedCorner.Y ? RectangleSide.Bottom : RectangleSide.Top;
                    break;
                case CropToolContext.CropHandle.HandleRight:
                    fixedCorner = inRect.TopLeft;
                    movingCorner = inRect.BottomRight + new Vector(offset.X, 0);
                    rectSide = movingCorner.X < inRect.Left ? RectangleSide.Left : RectangleSide.Right;
                    break;
                case CropToolContext.CropHandle.HandleBottom:
                    fixedCorner = inRect.TopRight;
                    movingCorner = inRect.BottomLeft + new Vector(0, offset.Y);
                    rectSide = movingCorner.Y < inRect.Top ? RectangleSide.Top : RectangleSide.Bottom;
                    break;
                case CropToolContext.CropHandle.HandleLeft:
                    fixedCorner = inRect.TopRight;
                    movingCorner = inRect.BottomLeft + new Vector(offset.X, 0);
                    rectSide = movingCorner.X > inRect.Right ? RectangleSide.Right : RectangleSide.Left;
                    break;
                default:
                    return inRect;
            }

            // get the calculting rectangle
            Rect rect = new Rect(fixedCorner, movingCorner);

            // Rect(Point, Point) orders the two corners, so a crossed drag still gives positive
            // size. Without a ratio, the result is only cut to the unit rectangle, and it becomes
            // Rect.Empty if nothing overlaps.
            if (ratio > 0)
                ApplyConstraint(ref rect, width / height, rectSide, ratio);
            else
                rect.Intersect(UnitRect);
            return rect;
        }

        /// <summary>
        /// Returns -1 when the input image is smaller than 1 pixel on either side. A source ratio
        /// within 0.0001 of 0 means none is set, so the image's own aspect is returned; a 4000x3000
        /// image gives 1.333.
        /// </summary>
        public static float ComputeRatio(float sourceRatio, IProjectionContext projectionContext)
        {
            double imageWidth = projectionContext.InputImageSize.Width;
            double imageHeight = projectionContext.InputImageSize.Height;
            if (imageWidth < 1 || imageHeight < 1)
                return -1f;

            // if no ratio defined
            if (MathHelper.IsEqualTo(sourceRatio, 0f, 0.0001f))
            {
                return (float) (imageWidth/imageHeight);
            }
            return sourceRatio;
        }

        /// <summary>
        /// The ratio is in pixels while rect is normalized, so with imageRatio =
        /// imageWidth/imageHeight the normalized width is height*ratio/imageRatio. With imageRatio
        /// 1.5 and ratio 1, a height of 0.3 gives a width of 0.2.
        /// </summary>
        private static double GetWidthFromRatio(Rect rect, double ratio, double imageRatio)
        {
            return (rect.Height*ratio)/imageRatio;
        }

        /// <summary>
        /// Inverse of the above: normalized height = width/ratio*imageRatio.
        /// </summary>
        private static double GetHeightFromRatio(Rect rect, double ratio, double imageRatio)
        {
            return (rect.Width/ratio)*imageRatio;
        }

        /// <summary>
        /// crn is the rectangle's current pixel aspect. The ratio is replaced by its inverse when
        /// the rectangle and the ratio sit on opposite sides of 1, or when either equals 1 (the
        /// product is then 0). For example, imageRatio 1.5, W=0.2 and H=0.6 give crn 0.5; with
        /// ratio 2 the product is -0.5, so ratio becomes 0.5 and true is returned.
        /// </summary>
        private static bool InverseRatioIfNeeded(Rect rect, ref double ratio, double imageRatio)
        {
            if (ratio < 0)
                return false;

            double crn = ((rect.Width/rect.Height)*imageRatio);
            double invertedRatio = 1/ratio;
            // if CRN and ratio are on the same side of 1 : no need to inverse ratio
            if ((1 - ratio)*(1 - crn) > 0)
                return false;

            ratio = invertedRatio;
            return true;
        }

        /// <summary>
        /// The bottom-left corner is the anchor. Without inversion, height is derived from width
        /// and grows upward; with imageRatio 1.5 and ratio 1, X=0.2, Y=0.4, W=0.3, H=0.2 becomes
        /// Y=0.15, H=0.45 (450x450 px on 1500x1000). If the top would pass 0, height is capped at
        /// the bottom and width is derived again. With inversion, width grows right and is capped
        /// at 1, and height is recomputed upward from the bottom.
        /// </summary>
        private static void ConstraintTopRight(ref Rect rect, double ratio, double imageRatio, bool invertedRatio)
        {
            if (!invertedRatio)
            {
                // width and x remain the same, height takes precedence over bottom
                double height = GetHeightFromRatio(rect, ratio, imageRatio);
                double top = rect.Bottom - height;

                if (top < 0)
                {
                    double tmpBottom = rect.Bottom;
                    rect.Y = 0;
                    rect.Height = tmpBottom;

                    rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
                }
                else
                {
                    rect.Y = top;
                    rect.Height = height;
                }
            }
            else
            {
                double width = GetWidthFromRatio(rect, ratio, imageRatio);
                if (rect.X + width > 1)
                {
                    double tmpLeft = rect.Left;
                    double bottom = rect.Bottom;
                    rect.Width = Math.Max(0, 1 - tmpLeft);
                    rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
                    rect.Y = bottom - rect.Height;
                }
                else
                    rect.Width = width;
            }
        }

        /// <summary>
        /// The top-left corner is the anchor. The derived dimension grows down or right, and when
        /// it would pass 1 it is capped at 1 with the other dimension recomputed from it, never
        /// below 0.
        /// </summary>
        private static void ConstraintBottomRight(ref Rect rect, double ratio, double imageRatio, bool invertedRatio)
        {
            if (!invertedRatio)
            {
                // x and y remain the same
                double height = GetHeightFromRatio(rect, ratio, imageRatio);
                if (rect.Y + height > 1)
                {
                    rect.Height = Math.Max(0, 1 - rect.Y);
                    rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
                }
                else
                    rect.Height = height;
            }
            else
            {
                double width = GetWidthFromRatio(rect, ratio, imageRatio);
                if (rect.X + width > 1)
                {
                    rect.Width = Math.Max(0, 1 - rect.X);
                    rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
                }
                else
                    rect.Width = width;
            }
        }

        /// <summary>
        /// The top-right corner is the anchor. Height grows down, or width grows left with the
        /// right edge kept. When width would pass 0, it is limited to the right edge and height is
        /// derived again.
        /// </summary>
        private static void ConstraintBottomLeft(ref Rect rect, double ratio, double imageRatio, bool invertedRatio)
        {
            if (!invertedRatio)
            {
                // y and right remain the same
                double height = GetHeightFromRatio(rect, ratio, imageRatio);
                if (rect.Y + height > 1)
                {
                    double right = rect.Right;
                    rect.Height = 1 - rect.Y;
                    rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
                    rect.X = right - rect.Width;
                }
                else
                    rect.Height = height;
            }
            else
            {
                double width = GetWidthFromRatio(rect, ratio, imageRatio);
                if (rect.Right - width < 0)
                {
                    double right = rect.Right;
                    rect.X = 0;
                    rect.Width = right;
                    rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
                }
                else
                {
                    rect.X = rect.Right - width;
                    rect.Width = width;
                }
            }
        }

        /// <summary>
        /// The bottom-right corner is the anchor. Both branches grow toward the top-left. On
        /// overflow past 0, the capped dimension is set to the anchored edge's coordinate and the
        /// other is recomputed back from that edge.
        /// </summary>
        private static void ConstraintTopLeft(ref Rect rect, double ratio, double imageRatio, bool invertedRatio)
        {
            if (!invertedRatio)
            {
                // right and bottom remain the same, height takes precedence over y
                double height = GetHeightFromRatio(rect, ratio, imageRatio);
                double top = rect.Bottom - height;

                if (top < 0)
                {
                    double bottom = rect.Bottom;
                    double right = rect.Right;
                    rect.Y = 0;
                    rect.Height = bottom;
                    rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
                    rect.X = right - rect.Width;
                }
                else
                {
                    rect.Y = top;
                    rect.Height = height;
                }
            }
            else
            {
                double width = GetWidthFromRatio(rect, ratio, imageRatio);
                double left = rect.Right - width;

                if (left < 0)
                {
                    // set value acceptable && maintain ratio :
                    double bottom = rect.Bottom;
                    double right = rect.Right;
                    rect.X = 0;
                    rect.Width = right;
                    rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
                    rect.Y = bottom - rect.Height;
                }
                else
                {
                    rect.X = left;
                    rect.Width = width;
                }
            }
        }

        /// <summary>
        /// Height is kept (after clamping the top to 0) and width is derived from it, centred on
        /// the old horizontal centre. It is then shifted to stay inside [0,1].
        /// </summary>
        private static void ConstraintTop(ref Rect rect, double ratio, double imageRatio)
        {
            // ensure the rect.top be valid value for the constraint
            if (rect.Top < 0)
            {
                double tmpBottom = rect.Bottom;
                rect.Y = 0;
                rect.Height = tmpBottom;
            }
            double center = rect.X + (rect.Width/2);
            rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
            // A derived width wider than the image is capped to the full width. Height is then
            // derived from it while the bottom edge is kept.
            if (rect.Width > 1)
            {
                rect.Width = 1;
                rect.X = 0;
                double bottom = rect.Bottom;
                rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
                rect.Y = bottom - rect.Height;
            }
            else
            {
                double left = center - (rect.Width/2);
                rect.X = left >= 0 ? left : 0;
                if (rect.X + rect.Width > 1)
                {
                    // manage the case when the user intersect the rectangle with the right border :
                    rect.X = 1 - rect.Width;
                }
            }
        }

        /// <summary>
        /// Mirror of ConstraintTop with the top edge kept. When the width is capped to 1, the
        /// height shrinks toward the fixed top.
        /// </summary>
        private static void ConstraintBottom(ref Rect rect, double ratio, double imageRatio)
        {
            // ensure the rect.bottom be valid value for the constraint
            if (rect.Bottom > 1)
            {
                double tmpTop = rect.Top;
                rect.Height = Math.Max(0, 1 - tmpTop);
            }

            double center = rect.X + (rect.Width/2);
            rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
            if (rect.Width > 1)
            {
                rect.Width = 1;
                rect.X = 0;
                rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
            }
            else
            {
                double left = center - (rect.Width/2);
                rect.X = left >= 0 ? left : 0;
                if (rect.X + rect.Width > 1)
                {
                    // manage the case when the user intersect the rectangle with the right border :
                    rect.X = 1 - rect.Width;
                }
            }
        }

        /// <summary>
        /// Width is kept and height is derived from it, centred on the old vertical middle, clamped
        /// at the top and then moved up if it passes the bottom. shift holds the right edge from
        /// before the left clamp.
        /// </summary>
        private static void ConstraintLeft(ref Rect rect, double ratio, double imageRatio)
        {
            // ensure the rect.left be valid value for the constraint
            double shift = rect.Right;
            if (rect.Left < 0)
            {
                rect.X = 0;
            }

            double middle = rect.Y + (rect.Height/2);
            rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
            double top = middle - (rect.Height/2);
            rect.Y = top >= 0 ? top : 0;
            if (rect.Y + rect.Height > 1)
            {
                // manage the case when the user intersect the rectangle with the bottom border :
                top = 1 - rect.Height;
                if (top >= 0)
                    rect.Y = top;
                else
                {
                    // The height does not fit even at the top, so it is cut to the space below Y
                    // and width is derived again. X then places the right edge at shift, or at 1
                    // if that is smaller, never below 0.
                    rect.Height = Math.Max(0, 1 - rect.Y);
                    rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
                    rect.X = Math.Max(0, Math.Min(shift - rect.Width, 1 - rect.Width));
                }
            }
        }

        /// <summary>
        /// Like ConstraintLeft with the left edge kept: the right edge is first cut back to 1. If
        /// the height still overflows, X is left as is.
        /// </summary>
        private static void ConstraintRight(ref Rect rect, double ratio, double imageRatio)
        {
            // ensure the rect.right be valid value for the constraint
            if (rect.Right > 1)
            {
                double tmpLeft = rect.Left;
                rect.Width = Math.Max(0, 1 - tmpLeft);
            }
            double middle = rect.Y + (rect.Height / 2);
            rect.Height = GetHeightFromRatio(rect, ratio, imageRatio);
            double top = middle - (rect.Height / 2);
            rect.Y = top >= 0 ? top : 0;
            if (rect.Y + rect.Height > 1)
            {
                // manage the case when the user intersect the rectangle with the bottom border :
                top = 1 - rect.Height;
                if (top >= 0)
                    rect.Y = top;
                else
                {
                    rect.Height = Math.Max(0, 1 - rect.Y);
                    rect.Width = GetWidthFromRatio(rect, ratio, imageRatio);
                }
            }
        }
    }
}
