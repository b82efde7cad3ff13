/*
 * Builds a metadata row that shows only an icon chosen from the image's format, with a single
 * space as both its value and its text.
 */
namespace Solvanex.Preview.Viewer.ExifItems
{
    using System.Collections.Generic;
    using Solvanex.Interfaces.Image.Metadata;
    using PostSharp.Patterns.Contracts;

    internal class FormatExifItem : BaseExifItem
    {
        private static readonly Dictionary<ImageFormatType, string> TemplateDictionary = new Dictionary<ImageFormatType, string>
        {
            {ImageFormatType.Rgb, "RgbIconTemplate"},
            {ImageFormatType.Raw, "RawIconTemplate"},
            {ImageFormatType.SuperRaw, "SuperRawIconTemplate"},
        };

        public FormatExifItem([NotNull] IImageInfo imageInfo, int order) : base(null, order, null, null)
        {
            Format = imageInfo.Format;
            // Only Rgb, Raw and SuperRaw have keys; any other format makes the dictionary indexer
            // throw KeyNotFoundException.
            IconTemplateKey = TemplateDictionary[Format];

            // no text to display
            Value = " ";
            DisplayValue = " ";
        }

        internal ImageFormatType Format { get; }
    }
}
