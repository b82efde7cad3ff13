/*
 * Presents one corner of a bounding box as a tool point. Screen reads call Update on the
 * BoundingBox for the current display area and projection context, then take the corner point at
 * this index. Source-coordinate reads, move previews and moves all go to the handle at that same
 * index instead. Because every screen read runs Update first, the corner reflects the current
 * view.
 */
namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.UI.UI.Viewing.Display;
    using PostSharp.Patterns.Contracts;

    public class BoundingBoxCornerToolPoint : IToolPoint
    {
        private readonly IToolPoint handle;
        private readonly int index;
        private readonly BoundingBox boundingBox;

        // ReSharper disable ConvertIfStatementToNullCoalescingExpression
        public BoundingBoxCornerToolPoint([NotNull]IToolPoint[] handles, int index, [NotNull]BoundingBox boundingBox)
        {
            if (handles == null)
            {
                throw new ArgumentNullException("handles");
            }

            if (boundingBox == null)
            {
                throw new ArgumentNullException("boundingBox");
            }

            // Exactly four handles are required, one per corner, and any other length throws. The
            // index is not range-checked here, so a value outside 0 to 3 throws when the array is
            // indexed below.
            if (handles.Length != 4)
            {
                throw new ArgumentNullException();
            }

            this.index = index;
            this.boundingBox = boundingBox;

            // Only the handle for this corner is kept; the array itself is not stored.
            this.handle = handles[this.index];
        }
        // ReSharper restore ConvertIfStatementToNullCoalescingExpression

        public bool IsInImage(IProjectionContext context)
        {
            return this.handle.IsInImage(context);
        }

        /// <summary>
        /// The point of the handle at this corner, which a move of the corner sets.
        /// </summary>
        public NormalizedPoint GetInSourceCoordinates(bool clamped)
        {
            return this.handle.GetInSourceCoordinates(clamped);
        }

        public bool TryGetScreenCoordinatesClampedToImage(DisplayArea displayArea, IProjectionContext context, out Point point)
        {
            // Update runs before each read so the corner point matches the display area and
            // context passed in.
            this.boundingBox.Update(displayArea, context);
            return this.boundingBox.TryGetPoint(this.index, out point);
        }

        /// <summary>
        /// Takes the same path as the clamped getter, so both return the bounding box's corner
        /// point rather than the handle's own projection.
        /// </summary>
        public bool TryGetScreenCoordinates(DisplayArea displayArea, IProjectionContext context, out Point point)
        {
            this.boundingBox.Update(displayArea, context);
            return this.boundingBox.TryGetPoint(this.index, out point);
        }

        public bool TryComputeScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, bool clamp, out Point newPoint)
        {
            return this.handle.TryComputeScreenCoordinates(displayArea, context, point, clamp, out newPoint);
        }

        public bool TrySetFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, bool clamp)
        {
            return this.handle.TrySetFromScreenCoordinates(displayArea, context, point, clamp);
        }
    }
}
