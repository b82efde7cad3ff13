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
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// The top-left corner; callers move it in place.
        /// </summary>
        public Vector2D Position { get; }

        public float Width { get; set; }

        public float Height { get; set; }

        public Rect ToRect()
        {
            return new Rect(this.Position.x, this.Position.y, this.Width, this.Height);
        }
    }
}
