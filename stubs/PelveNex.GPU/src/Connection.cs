// Stand-in for the GPU/Direct3D context of 099_part (PelveNex.GpuContext, C++/CLI): the Direct3D
// device bound to a Windows Forms control. The device is not rebuilt: CheckDevice reports that no
// device is there, so GpuControl draws no frame, and every draw call reports that nothing was drawn.
namespace PelveNex.GPU
{
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using System.Windows.Media;

    public class Connection
    {
        private readonly object renderingLock = new object();
        private readonly object gpuLock = new object();

        // The control whose window the device would draw into.
        private readonly Control control;

        public Connection(Control control)
        {
            this.control = control;
        }

        public bool CheckDevice()
        {
            return false;
        }

        public IDisposable RenderingLock()
        {
            return new Lock(this.renderingLock);
        }

        public IDisposable GpuLock()
        {
            return new Lock(this.gpuLock);
        }

        /// <summary>
        /// Fills the whole frame with color.
        /// </summary>
        public void Clear(Color color)
        {
        }

        public bool StartFrame()
        {
            return false;
        }

        public void EndFrame()
        {
        }

        public bool DrawSprite(Texture texture, Transform2D transform)
        {
            return false;
        }

        public bool DrawSpriteClipped(Texture texture, Transform2D transform, Rect2D clip)
        {
            return false;
        }

        public bool DrawLine(Vector2D start, Vector2D end, float width, Color color)
        {
            return false;
        }

        /// <summary>
        /// A dashed line: pattern is the 32-pixel on/off mask, stretched by patternScale.
        /// </summary>
        public bool DrawLine(Vector2D start, Vector2D end, float width, Color color, uint pattern, float patternScale)
        {
            return false;
        }

        public bool DrawLineClipped(Vector2D start, Vector2D end, float width, Color color, Rect2D clip)
        {
            return false;
        }

        public bool DrawLineClipped(Vector2D start, Vector2D end, float width, Color color, uint pattern, float patternScale, Rect2D clip)
        {
            return false;
        }

        /// <summary>
        /// A rectangle filled with color, mapped through transform and clipped to clip.
        /// </summary>
        public bool DrawRectClipped(Rect2D rect, Color color, Transform2D transform, Rect2D clip)
        {
            return false;
        }

        /// <summary>
        /// The outline of rect, width pixels wide, mapped through transform and clipped to clip.
        /// </summary>
        public bool DrawFrameClipped(Rect2D rect, float width, Color color, Transform2D transform, Rect2D clip)
        {
            return false;
        }

        /// <summary>
        /// A polyline through points, width pixels wide (a brush stroke), clipped to clip.
        /// </summary>
        public bool DrawPolyLineClipped(Vector2D[] points, float width, Color color, Rect2D clip)
        {
            return false;
        }

        public bool DrawLines(Vector2D[] points, float width, Color color, uint pattern)
        {
            return false;
        }

        private sealed class Lock : IDisposable
        {
            private readonly object target;

            public Lock(object target)
            {
                this.target = target;
                Monitor.Enter(target);
            }

            public void Dispose()
            {
                Monitor.Exit(this.target);
            }
        }
    }
}
