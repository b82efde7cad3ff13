using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Exif
{
    /// <summary>
    /// The user's EXIF values written into the output image: the engine's ImageSaver (032) reads
    /// UserExifAuthor and UserExifCopyright when not empty, and UserExifRating (0 to 5) along
    /// with the XMP rating. No key has a default: a missing value leaves the image's own.
    /// </summary>
    public interface IExifCorrection : IBaseCorrection
    {
        [AppKitKey("UserExifAuthor")]
        string ExifAuthor { get; set; }

        [AppKitKey("UserExifCopyright")]
        string ExifCopyright { get; set; }

        [AppKitKey("UserExifRating")]
        uint ExifRating { get; set; }
    }
}
