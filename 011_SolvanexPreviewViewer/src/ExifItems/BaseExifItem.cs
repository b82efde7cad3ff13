/*
 * Holds one metadata row: a raw value, a sort order, an icon template key, and the display text,
 * which is fixed once at construction.
 */
using System;
using System.Text;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.ExifItems
{
    using System.Windows.Data;
    using Solvanex.Interfaces.Image.Metadata;

    internal class BaseExifItem
    {
        public BaseExifItem(object value, int order, string iconTemplateKey, IValueConverter converter = null)
        {
            Order = order;
            IconTemplateKey = iconTemplateKey;
            Value = value;
            // A converter's result must be a string, or the cast throws; with no converter, a null
            // value leaves DisplayValue null.
            DisplayValue = converter != null ? (string)converter.Convert(Value, null, null, null) : Value?.ToString();
        }

        public int Order { get; protected set; }

        public object Value { get; protected set; }

        public string IconTemplateKey { get; protected set; }

        public string DisplayValue { get; protected set; }
    }
}
