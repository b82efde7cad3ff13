using System;
using System.IO;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace PelveNex.CorrectionEngine.Image
{
    public partial class ImageIO
    {
        /// <summary>
        /// Longest side, in pixels, of the images the engine processes.
        /// </summary>
        internal const uint MaxImageSide = 65535;

        /// <summary>
        /// Longest side of the embedded thumbnail that LoadSmallImage gives, and of the screen-nail
        /// that LoadPreviewImage gives.
        /// </summary>
        internal const uint SmallImageSide = 160;
        internal const uint PreviewImageSide = 1920;

        /// <summary>
        /// Identifies a file by its content; a missing or unreadable file is FileFormatUnknown.
        /// </summary>
        public FileFormat GetFileFormat(string path)
        {
            return (FileFormat)(int)LandeZa.Engine.GetFileFormat(path);
        }

        /// <summary>
        /// Identifies a file by its name extension only.
        /// </summary>
        public FileFormat GetFileFormatFromExtension(string path)
        {
            return (FileFormat)(int)LandeZa.Engine.GetFileFormatFromExtension(path);
        }

        /// <summary>
        /// Loads the whole image at full resolution. The format argument is a hint only: the engine
        /// identifies the file by its content.
        /// </summary>
        public IImage LoadFullImage(string path, FileFormat format, LoadImageOptions options)
        {
            return LoadFullImage(path, format, options, null);
        }

        /// <summary>
        /// Same as the overload without progress; a progress already cancelled stops the load with
        /// a LoadImageException.
        /// </summary>
        public IImage LoadFullImage(string path, FileFormat format, LoadImageOptions options, IProgress progress)
        {
            if (progress != null && progress.TestCancel())
            {
                throw new LoadImageException("Loading cancelled: " + path);
            }

            return new Image(Load(path, options));
        }

        /// <summary>
        /// Loads the image for its size and metadata.
        /// </summary>
        public IImage LoadInfoImage(string path, FileFormat format, LoadImageOptions options)
        {
            return new Image(Load(path, options));
        }

        /// <summary>
        /// The thumbnail-sized image (longer side SmallImageSide).
        /// </summary>
        public IImage LoadSmallImage(string path, FileFormat format, LoadImageOptions options)
        {
            using (LandeZa.Image full = Load(path, options))
            {
                return new Image(full.Fit(SmallImageSide));
            }
        }

        /// <summary>
        /// The screen-nail image (longer side PreviewImageSide).
        /// </summary>
        public IImage LoadPreviewImage(string path, FileFormat format, LoadImageOptions options)
        {
            using (LandeZa.Image full = Load(path, options))
            {
                return new Image(full.Fit(PreviewImageSide));
            }
        }

        /// <summary>
        /// FileNotFound for a missing file, NotChecked for a format the engine does not read,
        /// NoProfile for a raw file (the engine has no camera body calibration for it), a
        /// WrongSize state for a side above MaxImageSide, else Supported.
        /// </summary>
        public SupportedImageState IsImageSupported(string path)
        {
            if (!File.Exists(path))
            {
                return SupportedImageState.FileNotFound;
            }

            FileFormat format = GetFileFormat(path);
            if (format == FileFormat.FileFormatUnknown)
            {
                return SupportedImageState.NotChecked;
            }

            if (IsRawFormat(path))
            {
                return SupportedImageState.NoProfile;
            }

            uint width, height;
            try
            {
                LandeZa.Image.ReadSize(path, out width, out height);
            }
            catch (Exception)
            {
                return SupportedImageState.NotChecked;
            }

            if (width > MaxImageSide)
            {
                return SupportedImageState.ImageWrongSizeTooWide;
            }

            if (height > MaxImageSide)
            {
                return SupportedImageState.ImageWrongSizeTooTall;
            }

            return SupportedImageState.Supported;
        }

        /// <summary>
        /// Decodes the file; a missing file or one the engine cannot decode is a LoadImageException.
        /// </summary>
        private static LandeZa.Image Load(string path, LoadImageOptions options)
        {
            if (!File.Exists(path))
            {
                throw new LoadImageException("File not found: " + path);
            }

            try
            {
                return LandeZa.Image.Load(path, (options ?? LoadImageOptions.Default).Exif);
            }
            catch (Exception e)
            {
                throw new LoadImageException("Cannot load image: " + path, e);
            }
        }
    }
}
