/*
 * Builds Windows Forms and WPF cursors from cursor bytes, bitmaps or rendered WPF elements. Every
 * bitmap path ends in the private CreateScaledCursor, which optionally resizes the bitmap, takes
 * an icon handle from it and, when a hot spot is given, rebuilds that icon as a cursor with the
 * hot spot scaled by the same factor. Only the bitmap overload with an optional hot spot scales by
 * the screen DPI. DestroyCursor releases the native handle of such a cursor.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interop;
using PostSharp.Patterns.Contracts;
using WinInterop = System.Windows.Interop;
using WinForMedia = System.Windows.Media;
using WinForms = System.Windows.Forms;

namespace Solvanex.UI.Helpers
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    class CursorsHelper : ISharedModule, ICursorsHelper
    {
        #region ICursorHelper members

        public Cursor CreateWpfCursor([NotNull] byte[] resource)
        {
            using (var stream = new MemoryStream(resource))
            {
                // Passing true asks WPF to scale the cursor with DPI.
                return new Cursor(stream, true);
            }
        }

        public WinForms.Cursor CreateCursor([NotNull] byte[] resource, System.Drawing.Point? hotSpot)
        {
            using (var stream = new MemoryStream(resource))
            {
                return CreateScaledCursor(new WinForms.Cursor(stream), hotSpot);
            }
        }

        public WinForms.Cursor CreateScaledCursor([NotNull] System.Drawing.Bitmap bitmap, System.Drawing.Point? hotSpot = null)
        {
            return CreateScaledCursor(bitmap, ScreenHelper.Instance.ScaleFactor, hotSpot);
        }

        public WinForms.Cursor CreateScaledCursor([NotNull] WinForms.Cursor cursor, System.Drawing.Point? hotSpot = null)
        {
            Bitmap bitmap;

            // Redraws the cursor into a bitmap of its own size so the shared path can build a new
            // icon; the cursor's hot spot is kept unless another is given, and a factor of 1
            // leaves the size unchanged.
            using (var graphic = Graphics.FromImage(bitmap = new Bitmap(cursor.Size.Width, cursor.Size.Height)))
            {
                cursor.Draw(graphic, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }

            return CreateScaledCursor(bitmap, 1.0f, hotSpot ?? cursor.HotSpot);
        }

        public WinForms.Cursor CreateCursor([NotNull] Bitmap bitmap)
        {
            return CreateScaledCursor(bitmap, 1.0f);
        }

        public WinForms.Cursor CreateCursor([NotNull] System.Windows.FrameworkElement control)
        {
            System.Windows.Size controlSize;
            using (var stream = new MemoryStream())
            {
                // The bitmap size comes from the element's explicit Width and Height, not from
                // layout, and renders at 96 DPI.
                var renderBitmap = new RenderTargetBitmap((int)(controlSize = new System.Windows.Size(control.Width, control.Height)).Width,
                    (int)controlSize.Height,96d, 96d, WinForMedia.PixelFormats.Pbgra32);

                // The element is templated, measured and arranged here before rendering; capping
                // MaxWidth and MaxHeight before the second Measure keeps its desired size within
                // the bitmap.
                control.ApplyTemplate();
                control.UpdateLayout();
                control.Measure(controlSize);
                control.MaxWidth = controlSize.Width;
                control.MaxHeight = controlSize.Height;
                control.Measure(controlSize);
                control.Arrange(new Rect(0.0, 0.0,
                    Math.Min(controlSize.Width, control.DesiredSize.Width),
                    Math.Min(controlSize.Height, control.DesiredSize.Height)));

                renderBitmap.Render(control);

                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                // The PNG round trip turns the WPF bitmap into a System.Drawing Bitmap for the
                // shared cursor path.
                encoder.Save(stream);

                return CreateCursor(new Bitmap(stream, true));
            }
        }

        public void DestroyCursor([NotNull] WinForms.Cursor cursor)
        {
            // Releases the native icon behind the cursor; a zero handle is skipped.
            var handle = cursor.Handle;
            if (handle != IntPtr.Zero)
            {
                User32.DestroyIcon(handle);
            }
        }

        #endregion

        WinForms.Cursor CreateScaledCursor(Bitmap bitmap, float scaleFactor, System.Drawing.Point? hotSpot = null)
        {
            // A factor of 1 reuses the source bitmap; otherwise a resized copy is drawn, e.g. 1.5
            // turns 32x32 into 48x48.
            var resizedBitmap = MathHelper.IsEqualTo(scaleFactor, 1.0f) ? bitmap : ScaleBitmap(bitmap, scaleFactor);
            var hIcon = resizedBitmap.GetHicon();

            if (hotSpot.HasValue)
            {
                var iconInfo = new User32.ICONINFO();
                User32.GetIconInfo(hIcon, ref iconInfo);

                // Setting fIcon to false marks the icon info as a cursor so the hot-spot fields
                // take effect; the hot spot is scaled like the image, e.g. (4,4) at 1.5 becomes
                // (6,6).
                iconInfo.fIcon = false;
                iconInfo.xHotspot = (int)(hotSpot.Value.X * scaleFactor);
                iconInfo.yHotspot = (int)(hotSpot.Value.Y * scaleFactor);

                hIcon = User32.CreateIconIndirect(ref iconInfo);
            }

            return new WinForms.Cursor(hIcon);
        }

        Bitmap ScaleBitmap(Bitmap sourceBitmap, float scaleFactor)
        {
            // New dimensions are truncated to whole pixels.
            var thumb = new Bitmap((int)(sourceBitmap.Width * scaleFactor), (int)(sourceBitmap.Height * scaleFactor));

            using (Graphics g = Graphics.FromImage(thumb))
            {
                // High-quality interpolation and anti-aliasing keep the resized image smooth.
                g.InterpolationMode = InterpolationMode.High;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawImage(sourceBitmap, new Rectangle(0, 0, thumb.Width, thumb.Height));
            }

            return thumb;
        }
    }
}
