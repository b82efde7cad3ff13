using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelveNex.CorrectionEngine.Image
{
    /// <summary>
    /// A BitmapSource that reads its pixels from the engine image on demand instead of holding a
    /// copy, so the image must stay alive as long as this source is used.
    /// </summary>
    internal sealed class FrameworkImageBitmapSource : BitmapSource
    {
        private readonly Image image;

        internal FrameworkImageBitmapSource(Image image)
        {
            this.image = image;
        }

        public override int PixelWidth
        {
            get { return (int)image.Width; }
        }

        public override int PixelHeight
        {
            get { return (int)image.Height; }
        }

        public override double DpiX
        {
            get { return 96; }
        }

        public override double DpiY
        {
            get { return 96; }
        }

        public override System.Windows.Media.PixelFormat Format
        {
            get { return PixelFormats.Rgb24; }
        }

        public override BitmapPalette Palette
        {
            get { return null; }
        }

        public override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride, int offset)
        {
            BitmapSource copy = ImageConversionUtilities.ToBitmapSource(image, new Rect(sourceRect.X, sourceRect.Y, sourceRect.Width, sourceRect.Height));
            copy.CopyPixels(new Int32Rect(0, 0, sourceRect.Width, sourceRect.Height), pixels, stride, offset);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new FrameworkImageBitmapSource(image);
        }
    }
}
