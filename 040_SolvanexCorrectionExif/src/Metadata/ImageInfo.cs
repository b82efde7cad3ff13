/*
 * Derives a format category and a pixel size from metadata at construction. Raw data becomes
 * SuperRaw when it is multi-frame and Raw otherwise; anything else is Rgb.
 */
#region Usings

using System.Windows;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Exif.Metadata
{
    internal class ImageInfo : IImageInfo
    {
        public ImageInfo([NotNull] IDOPMetadata metadata)
        {
            if (metadata.IsRaw)
            {
                this.Format = metadata.IsMultiFrame ? ImageFormatType.SuperRaw : ImageFormatType.Raw;
            }
            else
            {
                this.Format = ImageFormatType.Rgb;
            }

            // A missing width or height becomes 0. For example, width 6000 with no height gives
            // Size(6000, 0), which SizeToStringConverter turns into an empty string.
            this.Size = new Size(metadata.Width ?? 0, metadata.Height ?? 0);
        }

        public ImageFormatType Format { get; }

        public Size Size { get; }
    }
}
