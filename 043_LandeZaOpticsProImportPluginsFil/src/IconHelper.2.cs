/*
 * Turns shell icons into small GDI+ bitmaps for the folder nodes. One path extracts an icon from a
 * module's icon resource. Another extracts it from a shell object named by a class id. A third
 * takes a folder's jumbo shell icon and scales it down to 16 pixels. The first two share ToBitmap,
 * which copies the small icon into a bitmap and destroys both native handles in a finally block,
 * even when the copy fails.
 */
using System;
using System.Drawing;
using PelveNex.Interop;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using QuickZip.IO.PIDL;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem
{
    public static class IconHelper
    {
        public static Bitmap GetBitmapFromIconReference([NotNull] Microsoft.WindowsAPICodePack.Shell.IconReference iconReference)
        {
            IntPtr smallIconHandle, largeIconHandle;
            // Requests one icon at the given resource id. A count of zero means nothing was
            // extracted, and that is reported as an ArgumentException.
            uint extractedIconsCount = QuickZip.IO.PIDL.Icon.ExtractFromFile(iconReference.ModuleName, iconReference.ResourceId, out smallIconHandle, out largeIconHandle, 1);

            if (extractedIconsCount == 0)
                throw new ArgumentException("Cannot retrieve an icon for the ShellLibrary.");

            return ToBitmap(smallIconHandle, largeIconHandle);
        }

        public static Bitmap GetBitmapFromCLSID(Guid clsid)
        {
            // Builds a "::{guid}" parsing name. Guid's default format has no braces, so they are
            // added here. When no icon references are found, the result is null.
            var iconReferences = QuickZip.IO.PIDL.Icon.GetFromObject("::{"+clsid+"}");
            if (iconReferences.Length > 0)
            {
                IntPtr smallIconHandle, largeIconHandle;
                QuickZip.IO.PIDL.Icon.Extract(iconReferences[0], out smallIconHandle, out largeIconHandle, 16,16);
                return ToBitmap(smallIconHandle, largeIconHandle);
            }
            return null;
        }

        // The bitmap is a copy of the small icon: both extracted handles are released.
        private static Bitmap ToBitmap(IntPtr smallIconHandle, IntPtr largeIconHandle)
        {
            try
            {
                // An Icon made by FromHandle does not own its handle, so disposing it here leaves
                // destroying the handles to the finally block.
                using (System.Drawing.Icon smallIcon = System.Drawing.Icon.FromHandle(smallIconHandle))
                    return smallIcon.ToBitmap();
            }
            finally
            {
                User32.DestroyIcon(smallIconHandle);
                User32.DestroyIcon(largeIconHandle);
            }
        }

        public static Bitmap GetBitmap(DirectoryInfoEx directory)
        {
            int iconSize;
            int iconIndex;
            // Takes the jumbo icon so that scaling down to 16 pixels starts from the largest image
            // available. Both the shell info object and the jumbo bitmap are disposed when the
            // method exits.
            using (QuickZip.IO.PIDL.FileSystemInfoEx folder = QuickZip.IO.PIDL.FileSystemInfoEx.FromFile(directory.FullName))
            using (Bitmap icon = folder.Icon(QuickZip.IO.PIDL.ShellIconSize.Jumbo, out iconIndex, out iconSize))
            {
                return GetBitmapFromIcon(icon, 16);
            }
        }

        /// <summary>
        /// Resize an Icon
        /// <see cref="http://stackoverflow.com/a/1943423"/>
        /// </summary>
        /// <param name="icon"></param>
        /// <param name="squareSize">The width and height of the icon. Standard
        /// sizes are 16x16, 32x32, 48x48, 64x64.</param>
        private static Bitmap GetBitmapFromIcon(Bitmap icon, int squareSize)
        {
            // An icon that is already the requested size is returned as is. For example, a 256x256
            // jumbo icon is instead drawn into a new 16x16 premultiplied-alpha bitmap with
            // high-quality bicubic filtering.
            if ((icon.Width == squareSize) && (icon.Height == squareSize))
                return icon;

            Bitmap resizedIcon = new Bitmap(squareSize, squareSize, PixelFormat.Format32bppPArgb);
            using (Graphics graphics = Graphics.FromImage(resizedIcon))
            {
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(icon, new Rectangle(0, 0, squareSize, squareSize));
            }
            return resizedIcon;
        }
    }
}
