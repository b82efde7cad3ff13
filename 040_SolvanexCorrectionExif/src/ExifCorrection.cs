using System.ComponentModel.Composition;

namespace Solvanex.Correction.Exif
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExifCorrection : IExifCorrection
    {
        public bool Active { get; set; }

        public string ExifAuthor { get; set; }

        public string ExifCopyright { get; set; }

        public uint ExifRating { get; set; }
    }
}
