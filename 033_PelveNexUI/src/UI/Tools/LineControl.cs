/*
 * Draws a tool line between two point handles on the GPU. It draws the solid segment between the
 * handles, plus patterned, clipped extensions from each handle out to a far bound so the line runs
 * across the view. It also draws small tick marks around each handle that follow the line's angle.
 * Each draw reads both handles' clamped screen points and, if either cannot be projected, only
 * logs a debug message. The line widens while selected or hovered and takes its color from the
 * shared ToolColor. The ticks use CrossLineColor and the InnerRadius and OuterRadius set on this
 * object.
 */
namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using PelveNex.Logger.Extension;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.GPU;
    using PelveNex.Helpers;
    using PelveNex.UI.UI.Viewing.Display;

    public class LineControl : IDisposable
    {
        private const float DefaultLineWidth = 1.0f;

        /// <summary>
        /// Coordinate to which each extension is carried, along x, or along y for a vertical line;
        /// the clip rectangle passed to the draws trims it to the visible area.
        /// </summary>
        private const double OuterBound = 1.0E6;
        private const float CrossOffset = 2.0f;
        /// <summary>
        /// Width used while the line is selected or hovered; DefaultLineWidth is used otherwise and
        /// for all tick marks.
        /// </summary>
        private const float OverLineWidth = 2.5f;
        private const uint UiPattern = 0xF0F0F0F0;

        private readonly ToolLineHandle toolLineHandle;
        private readonly ToolColor lineToolColor;

        public LineControl(ToolLineHandle toolLineHandle, ToolColor lineToolColor)
        {
            if (toolLineHandle == null)
            {
                throw new ArgumentNullException("toolLineHandle");
            }

            if (lineToolColor == null)
            {
                throw new ArgumentNullException("lineToolColor");
            }

            this.toolLineHandle = toolLineHandle;
            this.lineToolColor = lineToolColor;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Color of the tick marks only; the line itself uses lineToolColor.
        /// </summary>
        public Color CrossLineColor { get; set; }

        /// <summary>
        /// DrawHandle and DrawCrosses build their tick positions from InnerRadius and OuterRadius,
        /// so both need setting before those draws.
        /// </summary>
        public double InnerRadius { get; set; }

        public double OuterRadius { get; set; }

        public void Draw(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context)
        {
            if (gpuConnection == null)
            {
                throw new ArgumentNullException("gpuConnection");
            }

            if (displayArea == null)
            {
                throw new ArgumentNullException("displayArea");
            }

            Point point1;
            Point point2;
            if (this.toolLineHandle.PointHandle1.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point1) &&
                this.toolLineHandle.PointHandle2.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point2))
            {
                // Clip rectangle shared by both extensions; the segment between the handles is
                // drawn without it.
                Rect2D rectClip = displayArea.GetClippedDrawRectangle();
                Vector2D point1Transformed = new Vector2D(point1);
                Vector2D point2Transformed = new Vector2D(point2);
                Vector2D outerPoint1;
                Vector2D outerPoint2;

                // Extend the line on both sides up to the outer bound
                if (MathHelper.IsDifferentThan(point2Transformed.x, point1Transformed.x, 1))
                {
                    // Slope-intercept form through both points, evaluated at x = -OuterBound and x
                    // = +OuterBound. Points (0, 0) and (10, 5) give slope 0.5, intercept 0, and
                    // outer points (-1e6, -5e5) and (1e6, 5e5).
                    double slope = (point2Transformed.y - point1Transformed.y) / (point2Transformed.x - point1Transformed.x);
                    double intercept = point1Transformed.y - (slope * point1Transformed.x);
                    outerPoint1 = new Vector2D((float)-OuterBound, (float)((slope * -OuterBound) + intercept));
                    outerPoint2 = new Vector2D((float)OuterBound, (float)((slope * OuterBound) + intercept));
                }
                else
                {
                    // When MathHelper reports the x values as not different at tolerance 1, the
                    // line is treated as vertical, avoiding a near-zero divisor; each outer point
                    // keeps its own handle's x.
                    outerPoint1 = new Vector2D(point1Transformed.x, (float)-OuterBound);
                    outerPoint2 = new Vector2D(point2Transformed.x, (float)OuterBound);
                }

                // The width follows the line handle's own flags, not those of its endpoints.
                float w = (this.toolLineHandle.IsSelected || this.toolLineHandle.IsMouseOver) ? OverLineWidth : DefaultLineWidth;
                // The non-short-circuit & runs all three draws even when one fails, so a failed
                // extension does not hide the segment; the combined result only decides whether to
                // log. The pattern and offset apply only to the two extensions.
                if (!(gpuConnection.DrawLineClipped(outerPoint1, point1Transformed, w, this.lineToolColor.Color, UiPattern, CrossOffset, rectClip) &
                      gpuConnection.DrawLineClipped(point2Transformed, outerPoint2, w, this.lineToolColor.Color, UiPattern, CrossOffset, rectClip) &
                      gpuConnection.DrawLine(point1Transformed, point2Transformed, w, this.lineToolColor.Color)))
                {
                    Log.Helper.Image().Debug("LineControl::Draw - Drawing lines failed");
                    return;
                }                
            }
            else
            {
                Log.Helper.Image().Debug("LineControl::Draw - Could not project tool points");
            }
        }

        public void DrawHandle(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context)
        {
            Point point1;
            Point point2;
            if (this.toolLineHandle.PointHandle1.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point1) &&
                this.toolLineHandle.PointHandle2.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point2))
            {
                Vector2D point1Transformed = new Vector2D(point1);
                Vector2D point2Transformed = new Vector2D(point2);
                // Tick geometry along the positive x axis before rotation. A to B is an inner tick
                // from 2 to InnerRadius - 1, and C to D is a one-pixel tick ending at the ring's
                // middle radius. With InnerRadius 8 and OuterRadius 12, B is 7, C is 9 and D is
                // 10.
                Vector2D crossPointA = new Vector2D(2.0f, 0.0f);
                Vector2D crossPointB = new Vector2D((float)this.InnerRadius - 1.0f, 0.0f);
                Vector2D crossPointC = new Vector2D((float)(this.OuterRadius - ((this.OuterRadius - this.InnerRadius) / 2.0) - 1.0), 0.0f);
                Vector2D crossPointD = new Vector2D(crossPointC.x + 1.0f, 0.0f);

                // Line angle
                float lineRad;
                // Near-vertical lines get 90 degrees directly and near-horizontal ones 0, so the
                // atan below only runs with a usable divisor. Because atan folds opposite
                // directions together, a second pass at 180 degrees covers the other side.
                if (MathHelper.IsEqualTo(point2Transformed.x, point1Transformed.x, 1))
                {
                    lineRad = Rotation2D.Deg2Rad(90);
                }
                else if (MathHelper.IsEqualTo(point2Transformed.y, point1Transformed.y, 1))
                {
                    lineRad = 0;
                }
                else
                {
                    lineRad = (float)Math.Atan((point2Transformed.y - point1Transformed.y) / (point2Transformed.x - point1Transformed.x));
                }

                // Ticks are drawn along the line in both directions from each handle; unlike
                // DrawCrosses, the draw results here are neither checked nor logged.
                Rotation2D handleRotation = new Rotation2D(lineRad);

                // First Point cross
                this.DrawCrossLine(gpuConnection, crossPointA, crossPointB, handleRotation, point1Transformed);
                this.DrawCrossLine(gpuConnection, crossPointC, crossPointD, handleRotation, point1Transformed);

                // Second Point Cross
                this.DrawCrossLine(gpuConnection, crossPointA, crossPointB, handleRotation, point2Transformed);
                this.DrawCrossLine(gpuConnection, crossPointC, crossPointD, handleRotation, point2Transformed);

                // Shift to the opposite direction
                handleRotation = new Rotation2D(Rotation2D.Deg2Rad(180.0f) + lineRad);

                // First Point Cross
                this.DrawCrossLine(gpuConnection, crossPointA, crossPointB, handleRotation, point1Transformed);
                this.DrawCrossLine(gpuConnection, crossPointC, crossPointD, handleRotation, point1Transformed);

                // Second Point cross
                this.DrawCrossLine(gpuConnection, crossPointA, crossPointB, handleRotation, point2Transformed);
                this.DrawCrossLine(gpuConnection, crossPointC, crossPointD, handleRotation, point2Transformed);
            }
        }

        public void DrawCrosses(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context)
        {
            Point point1;
            Point point2;
            if (this.toolLineHandle.PointHandle1.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point1) &&
                this.toolLineHandle.PointHandle2.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point2))
            {
                Vector2D point1Transformed = new Vector2D(point1);
                Vector2D point2Transformed = new Vector2D(point2);
                Vector2D crossPointA = new Vector2D(2.0f, 0.0f);
                Vector2D crossPointB = new Vector2D((float)this.InnerRadius - 1.0f, 0.0f);
                Vector2D crossPointC = new Vector2D((float)(this.OuterRadius - ((this.OuterRadius - this.InnerRadius) / 2.0) - 1.0), 0.0f);
                Vector2D crossPointD = new Vector2D(crossPointC.x + 1.0f, 0.0f);

                // Line angle
                float lineRad;
                // Here a near-vertical line falls back to 0 rather than 90 degrees. The four
                // rotations below are 90 degrees apart, so both angles give the same set of ticks.
                if (MathHelper.IsDifferentThan(point2Transformed.x, point1Transformed.x, 1))
                {
                    lineRad = (float)Math.Atan((point2Transformed.y - point1Transformed.y) / (point2Transformed.x - point1Transformed.x));
                }
                else
                {
                    lineRad = 0;
                }

                // Draw all four crosses
                for (int i = 0; i < 4; i++)
                {
                    // Rotations of lineRad plus 0, 90, 180 and 270 degrees put ticks along and
                    // across the line at each handle.
                    Rotation2D handleRotation = new Rotation2D(Rotation2D.Deg2Rad(i * 90.0f) + lineRad);

                    // The & again keeps all four draws running for this rotation; a failure is
                    // logged with the rotation index, and the loop continues.
                    if (!(this.DrawCrossLine(gpuConnection, crossPointA, crossPointB, handleRotation, point1Transformed) &
                         this.DrawCrossLine(gpuConnection, crossPointC, crossPointD, handleRotation, point1Transformed) &
                         this.DrawCrossLine(gpuConnection, crossPointA, crossPointB, handleRotation, point2Transformed) &
                         this.DrawCrossLine(gpuConnection, crossPointC, crossPointD, handleRotation, point2Transformed)))
                    {
                        Log.Helper.Image().Debug("LineControl::DrawCrosses - Drawing cross lines {0} failed", i);
                    }
                }
            }
            else
            {
                Log.Helper.Image().Debug("LineControl::DrawCrosses - Could not project tool points");
            }            
        }

        private bool DrawCrossLine(Connection gpuConnection, Vector2D pointA, Vector2D pointB, Rotation2D rotation, Vector2D offset)
        {
            // Rotates each tick end about the origin before offsetting it to the handle, so the
            // tick turns around the handle; offsetting first would turn it around the screen
            // origin.
            return gpuConnection.DrawLine(pointA.Rotate(rotation).Offset(offset), pointB.Rotate(rotation).Offset(offset), DefaultLineWidth, this.CrossLineColor);
        }
    }
}
