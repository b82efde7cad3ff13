/*
 * Lets one corner of a four-point frame resize a bounding box by dragging. The corners array is
 * shared by every handle of the frame, ordered as top-left, bottom-left, bottom-right, top-right,
 * as AfterMouseMove reads it. BeforeMouseMove caches the top-left and bottom-right source points;
 * AfterMouseMove moves the cached rectangle's edges to follow this handle, repositions all four
 * corners from it and passes the result to the bounding box, so the two calls are meant to bracket
 * each move.
 */
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.GPU;
using PostSharp.Patterns.Contracts;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// This bounding box control is linked to a BoundingBox, it can be used to resize it.
    /// </summary>
    public class BoundingBoxCornerToolPoint : ToolPoint
    {
        /// <summary>
        /// The corners points
        /// </summary>
        private readonly IToolPoint[] corners;

        /// <summary>
        /// The corner index
        /// </summary>
        private readonly int cornerIndex;

        /// <summary>
        /// The top left corner point in source coordinates
        /// </summary>
        private NormalizedPoint topLeftPointInSource;

        /// <summary>
        /// The bottom right corner point in source coordinates
        /// </summary>
        private NormalizedPoint bottomRightPointInSource;

        /// <summary>
        /// The bounding box
        /// </summary>
        private BoundingBox boundingBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoundingBoxCornerToolPoint"/> class.
        /// </summary>
        /// <param name="corners">The bounding box corners.</param>
        /// <param name="cornerIndex">The index of the corner.</param>
        /// <param name="boundingBox">The bounding box.</param>
        public BoundingBoxCornerToolPoint([NotNull] IToolPoint[] corners, int cornerIndex, [NotNull] BoundingBox boundingBox)
        {
            ArgumentChecking.IsNotNull(corners, nameof(corners));
            ArgumentChecking.IsNotNull(boundingBox, nameof(boundingBox));

            this.corners = corners;
            // Starts at the same normalized source position as the existing corner it stands for;
            // an index outside the array throws here.
            this.SetFromSourceCoordinates(this.corners[cornerIndex].SourcePoint);
            this.cornerIndex = cornerIndex;
            this.boundingBox = boundingBox;
            this.InitialPoint = this.corners[cornerIndex].InitialPoint;
            // Both cached corners start at this point only until BeforeMouseMove reads the real
            // top-left and bottom-right.
            this.topLeftPointInSource = this.corners[cornerIndex].SourcePoint;
            this.bottomRightPointInSource = this.corners[cornerIndex].SourcePoint;
        }

        /// <summary>
        /// Called before mouse move.
        /// </summary>
        /// <param name="proj">The projection context.</param>
        public void BeforeMouseMove([NotNull] IProjectionContext proj)
        {
            ArgumentChecking.IsNotNull(proj, nameof(proj));

            // Refreshes the cache from the shared corners so a drag starts from the frame's
            // current rectangle, even if another handle moved it since.
            this.topLeftPointInSource = this.corners[0].SourcePoint;
            this.bottomRightPointInSource = this.corners[2].SourcePoint;
        }

        /// <summary>
        /// Called after mouse move.
        /// </summary>
        /// <param name="proj">The projection context.</param>
        public void AfterMouseMove([NotNull] IProjectionContext proj)
        {
            ArgumentChecking.IsNotNull(proj, nameof(proj));

            ToolPoint topLeftPoint;
            ToolPoint topRightPoint;
            ToolPoint bottomRightPoint;
            ToolPoint bottomLeftPoint;
            // Each branch takes this handle's clamped source position (0 to 1) and writes only the
            // edges that corner owns; any index other than 0, 1 or 2 is treated as top-right. The
            // other corners are cast to ToolPoint and must be of that type.
            if (this.cornerIndex == 0)
            {
                topLeftPoint = this;
                this.topLeftPointInSource = new NormalizedPoint(this.GetInSourceCoordinates().X, this.GetInSourceCoordinates().Y);
                topRightPoint = (ToolPoint)this.corners[3];
                bottomRightPoint = (ToolPoint)this.corners[2];
                bottomLeftPoint = (ToolPoint)this.corners[1];
            }
            else if (this.cornerIndex == 1)
            {
                topLeftPoint = (ToolPoint)this.corners[0];
                topRightPoint = (ToolPoint)this.corners[3];
                bottomRightPoint = (ToolPoint)this.corners[2];
                bottomLeftPoint = this;
                // Bottom-left owns the left and bottom edges. With a cached top-left of (0.1,
                // 0.1), bottom-right of (0.9, 0.9) and this point at (0.2, 0.8), the cache becomes
                // (0.2, 0.1) and (0.9, 0.8).
                this.topLeftPointInSource = new NormalizedPoint(this.GetInSourceCoordinates().X, this.topLeftPointInSource.Y);
                this.bottomRightPointInSource = new NormalizedPoint(this.bottomRightPointInSource.X, this.GetInSourceCoordinates().Y);
            }
            else if (this.cornerIndex == 2)
            {
                topLeftPoint = (ToolPoint)this.corners[0];
                topRightPoint = (ToolPoint)this.corners[3];
                bottomRightPoint = this;
                this.bottomRightPointInSource = new NormalizedPoint(this.GetInSourceCoordinates().X, this.GetInSourceCoordinates().Y);
                bottomLeftPoint = (ToolPoint)this.corners[1];
            }
            else
            {
                topLeftPoint = (ToolPoint)this.corners[0];
                topRightPoint = this;
                this.topLeftPointInSource = new NormalizedPoint(this.topLeftPointInSource.X, this.GetInSourceCoordinates().Y);
                this.bottomRightPointInSource = new NormalizedPoint(this.GetInSourceCoordinates().X, this.bottomRightPointInSource.Y);
                bottomRightPoint = (ToolPoint)this.corners[2];
                bottomLeftPoint = (ToolPoint)this.corners[1];
            }

            // All four corners are rebuilt from the two cached points, so the frame stays
            // axis-aligned; the example gives top-right (0.9, 0.1) and bottom-left (0.2, 0.8).
            topLeftPoint.SetFromSourceCoordinates(this.topLeftPointInSource);
            topRightPoint.SetFromSourceCoordinates(new NormalizedPoint(this.bottomRightPointInSource.X, this.topLeftPointInSource.Y));
            bottomRightPoint.SetFromSourceCoordinates(this.bottomRightPointInSource);
            bottomLeftPoint.SetFromSourceCoordinates(new NormalizedPoint(this.topLeftPointInSource.X, this.bottomRightPointInSource.Y));
            // The bounding box receives the clamped top-left and bottom-right source points after
            // every corner has been updated.
            this.boundingBox.InformCoordinates(new NormalizedPoint(topLeftPoint.GetInSourceCoordinates().X, topLeftPoint.GetInSourceCoordinates().Y), new NormalizedPoint(bottomRightPoint.GetInSourceCoordinates().X, bottomRightPoint.GetInSourceCoordinates().Y));
        }
    }
}
