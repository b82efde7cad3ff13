/*
 * Classifies image files by the format that GetFileFormat or GetFileFormatFromExtension reports,
 * and passes cache disposal through to Image.
 */
using System;
using PelveNex.Extensibility;
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace PelveNex.CorrectionEngine.Image
{
	public partial class ImageIO : SingletonProviderBase<ImageIO>
	{
		public bool IsRawFormat(string path)
		{
            FileFormat format;

			format = GetFileFormat(path);
			// An unknown format throws instead of returning a result. DNG, JPEG and TIFF count as
			// not raw, and every other known format counts as raw.
			if (format == FileFormat.FileFormatUnknown)
				throw new System.Exception("Unknow file format");

			if (format == FileFormat.FileFormatDNG ||
				format == FileFormat.FileFormatJPEG ||
				format == FileFormat.FileFormatTIFF)
				return false;

			return true;
		}

		public bool IsSupportedFile(string path)
		{
			FileFormat format;

			format = GetFileFormat(path);
			// DNG is rejected as unsupported even though IsRawFormat recognizes it. Any other
			// known format is accepted.
			if (format == FileFormat.FileFormatUnknown || format == FileFormat.FileFormatDNG)
				return false;

			return true;
		}

        public bool IsSupportedFileFromExtension(string path)
        {
            FileFormat format;

            // This applies the same rule as IsSupportedFile but judges only from the path's
            // extension.
            format = GetFileFormatFromExtension(path);
            if (format == FileFormat.FileFormatUnknown || format == FileFormat.FileFormatDNG)
                return false;

            return true;
        }

        public void DisposeImagesCache()
        {
            Image.DisposeImagesCache();
        }

        public ImageIO()
        {
        }
    }
}
