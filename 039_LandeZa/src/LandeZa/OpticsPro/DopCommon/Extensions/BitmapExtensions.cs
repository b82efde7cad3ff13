/*
 * Converts between GDI+ bitmaps and WPF BitmapSource in both directions, and renders a laid-out
 * FrameworkElement into a bitmap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelveNex.Interop;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;
using Size = System.Windows.Size;

namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    using Image = System.Drawing.Image;

    public static class BitmapExtensions
    {
        public static BitmapSource ToBitmapSource(this Image source)
        {
            // The image is copied into a Bitmap so the GDI handle path below can be used; the copy
            // is disposed once converted.
            Bitmap bitmap = new Bitmap(source);
            BitmapSource result = bitmap.ToBitmapSource();
            bitmap.Dispose();

            return result;
        }

        public static BitmapSource ToBitmapSource(this Bitmap source)
        {
            BitmapSource result;

            // GetHbitmap creates a GDI object that the caller must free. The finally block deletes
            // it whether or not the conversion succeeds.
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Win32Exception ex)
            {
                // A Win32Exception is logged and turned into a null result, so callers must allow
                // for null.
                Log.Helper.DopCommon().Error(ex, "Creating bitmap source failed");
                result = null;
            }
            finally
            {
                Gdi32.DeleteObject(hBitmap);
            }

            return result;
        }

        public static Bitmap ToBitmap(this BitmapSource source)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The source is encoded as PNG into memory so GDI+ can decode it as a Bitmap.
                BitmapEncoder encoder = new PngBitmapEncoder { Frames = { BitmapFrame.Create(source) } };
                encoder.Save(stream);

                using (Bitmap image = new Bitmap(stream))
                {
                    // A GDI+ Bitmap loaded from a stream needs that stream kept open. Copying it
                    // into a new Bitmap lets the stream and the first image be disposed.
                    return new Bitmap(image);
                }
            }
        }

        public static BitmapSource ToBitmapSource([NotNull] this FrameworkElement uiElement, Size bitmapSize)
        {
            BitmapSource result;
            LayoutVisual(uiElement, bitmapSize);

            // Width and height are truncated to int. The bitmap is rendered at 96 DPI with
            // premultiplied BGRA pixels.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)bitmapSize.Width, (int)bitmapSize.Height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(uiElement);
            result = bmp;

            return result;
        }

        /// <summary>
        /// Sets MaxWidth and MaxHeight on the element itself, and these stay set after the call.
        /// </summary>
        private static void LayoutVisual(FrameworkElement element, Size maxSize)
        {
            element.UpdateLayout(); // setting the 'RenderSize' property to it's default size
            element.Measure(maxSize);
            element.MaxWidth = maxSize.Width;
            element.MaxHeight = maxSize.Height;
            // Measuring again after the caps are set makes DesiredSize respect them.
            element.Measure(maxSize);
            // The element is arranged at the origin, using the smaller of the requested size and
            // its desired size on each axis.
            Rect arrangeBounds = new Rect(0, 0, Math.Min(maxSize.Width, element.DesiredSize.Width), Math.Min(maxSize.Height, element.DesiredSize.Height));
            element.Arrange(arrangeBounds);
        }
    }
}
