// Stand-in for the GPU/Direct3D context of 099_part (PelveNex.GpuContext, C++/CLI): a sprite
// texture made from a WPF visual or bitmap. No device texture is created; the stand-in keeps the
// size and the source, and stays valid until it is disposed.
namespace PelveNex.GPU
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class Texture : IDisposable
    {
        // The visual or bitmap the texture was made from.
        private object source;

        public Texture(int width, int height, Visual visual)
            : this(width, height)
        {
            this.source = visual;
        }

        public Texture(int width, int height, BitmapSource bitmap)
            : this(width, height)
        {
            this.source = bitmap;
        }

        private Texture(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public bool IsValid { get; private set; } = true;

        public void Dispose()
        {
            this.IsValid = false;
            this.source = null;
        }
    }
}
