// Stand-in for Microsoft.WindowsAPICodePack.Shell (Windows API Code Pack): a file's shell icon.
// Without the Windows shell the icon is a blank bitmap of the requested size.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public enum ShellThumbnailFormatOption
    {
        Default,
        ThumbnailOnly,
        IconOnly
    }

    public class ShellFile
    {
        private ShellFile(string path)
        {
            Path = path;
            Thumbnail = new ShellThumbnail();
        }

        public string Path { get; private set; }

        public ShellThumbnail Thumbnail { get; private set; }

        public static ShellFile FromFilePath(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("File not found", path);
            return new ShellFile(path);
        }
    }

    public class ShellThumbnail
    {
        public ShellThumbnail()
        {
            CurrentSize = new Size(32, 32);
        }

        public Size CurrentSize { get; set; }

        public ShellThumbnailFormatOption FormatOption { get; set; }

        /// <summary>
        /// This stub ignores FormatOption and the file, and each read builds a new all-zero
        /// (transparent) Bgra32 bitmap; the Code Pack asks the shell for the file's thumbnail or
        /// icon instead.
        /// </summary>
        public BitmapSource BitmapSource
        {
            get
            {
                int width = Math.Max(1, (int)CurrentSize.Width), height = Math.Max(1, (int)CurrentSize.Height);
                return BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, new byte[width * height * 4], width * 4);
            }
        }
    }
}
