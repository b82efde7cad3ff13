// Stand-in for the GPU/Direct3D context of 099_part (PelveNex.GpuContext, C++/CLI): a screen
// rectangle (clipping area) as a position and a size.
namespace PelveNex.GPU
{
    using System.Windows;

    public class Rect2D
    {
        public Rect2D(float x, float y, float width, float height)
        {
            this.Position = new Vector2D(x, y);
            this.Size = new Vector2D(width, height);
        }

        /// <summary>
        /// A copy of other, with its own position and size that callers then move in place.
        /// </summary>
        public Rect2D(Rect2D other)
            : this(other.Position.x, other.Position.y, other.Width, other.Height)
        {
        }

        /// <summary>
        /// The top-left corner; callers move it in place.
        /// </summary>
        public Vector2D Position { get; }

        /// <summary>
        /// The width (x) and height (y); callers set them in place.
        /// </summary>
        public Vector2D Size { get; }

        public float Width
        {
            get { return this.Size.x; }
            set { this.Size.x = value; }
        }

        public float Height
        {
            get { return this.Size.y; }
            set { this.Size.y = value; }
        }

        /// <summary>
        /// True when the point lies inside the rectangle or on its edges.
        /// </summary>
        public bool Contains(Point point)
        {
            return this.ToRect().Contains(point);
        }

        public Rect ToRect()
        {
            return new Rect(this.Position.x, this.Position.y, this.Width, this.Height);
        }
    }
}
