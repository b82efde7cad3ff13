using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Exif
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExifCorrection : IExifCorrection, ICorrectionDescriptor<IExifCorrection>
    {
        public bool Active { get; set; }

        public string ExifAuthor { get; set; }

        public string ExifCopyright { get; set; }

        public uint ExifRating { get; set; }
    }
}
