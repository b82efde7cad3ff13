// Stand-in for the native LandeZa image engine's metadata (LandeZa::Exif): tags keyed by their
// "Exif.Group.Name" key, read from the file's own EXIF through System.Drawing PropertyItems.
namespace LandeZa
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;

    public sealed class Exif
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // Tag id to key, for the tags the engine's key table names.
        private static readonly Dictionary<int, string> TagKeys = new Dictionary<int, string>
        {
            { 0x0100, "Exif.Image.ImageWidth" },
            { 0x0101, "Exif.Image.ImageLength" },
            { 0x0102, "Exif.Image.BitsPerSample" },
            { 0x010F, "Exif.Image.Make" },
            { 0x0110, "Exif.Image.Model" },
            { 0x0112, "Exif.Image.Orientation" },
            { 0x011A, "Exif.Image.XResolution" },
            { 0x011B, "Exif.Image.YResolution" },
            { 0x0128, "Exif.Image.ResolutionUnit" },
            { 0x0131, "Exif.Image.Software" },
            { 0x0132, "Exif.Image.DateTime" },
            { 0x013B, "Exif.Image.Artist" },
            { 0x8298, "Exif.Image.Copyright" },
            { 0x829A, "Exif.Photo.ExposureTime" },
            { 0x829D, "Exif.Photo.FNumber" },
            { 0x8822, "Exif.Photo.ExposureProgram" },
            { 0x8827, "Exif.Photo.ISOSpeedRatings" },
            { 0x9003, "Exif.Photo.DateTimeOriginal" },
            { 0x9204, "Exif.Photo.ExposureBiasValue" },
            { 0x9205, "Exif.Photo.MaxApertureValue" },
            { 0x9207, "Exif.Photo.MeteringMode" },
            { 0x9209, "Exif.Photo.Flash" },
            { 0x920A, "Exif.Photo.FocalLength" },
            { 0xA001, "Exif.Photo.ColorSpace" },
            { 0xA002, "Exif.Photo.PixelXDimension" },
            { 0xA003, "Exif.Photo.PixelYDimension" },
            { 0xA406, "Exif.Photo.SceneCaptureType" },
            { 0xA431, "Exif.Photo.BodySerialNumber" },
            { 0xA434, "Exif.Photo.LensModel" },
            { 0xA435, "Exif.Photo.LensSerialNumber" },
        };

        public Exif()
        {
        }

        public Exif(Exif other)
        {
            values = new Dictionary<string, object>(other.values);
        }

        public int Count
        {
            get { return values.Count; }
        }

        public IEnumerable<string> Keys
        {
            get { return values.Keys; }
        }

        public object Get(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void Set(string key, object value)
        {
            if (value == null)
            {
                values.Remove(key);
            }
            else
            {
                values[key] = value;
            }
        }

        public void Remove(string key)
        {
            values.Remove(key);
        }

        internal static Exif FromBitmap(Bitmap bitmap)
        {
            var exif = new Exif();
            foreach (var item in bitmap.PropertyItems)
            {
                string key;
                if (!TagKeys.TryGetValue(item.Id, out key))
                {
                    continue;
                }

                object value = Decode(item.Type, item.Value, item.Len);
                if (value != null)
                {
                    exif.values[key] = value;
                }
            }

            return exif;
        }

        /// <summary>
        /// Decodes an EXIF value by its TIFF type: ASCII as string, SHORT and LONG as integers,
        /// RATIONAL as double; a count above one gives an array.
        /// </summary>
        private static object Decode(short type, byte[] raw, int length)
        {
            if (raw == null)
            {
                return null;
            }

            switch (type)
            {
                case 2:
                    return Encoding.ASCII.GetString(raw, 0, Math.Min(length, raw.Length)).TrimEnd('\0');
                case 3:
                    return Many(raw.Length / 2, i => BitConverter.ToUInt16(raw, i * 2));
                case 4:
                    return Many(raw.Length / 4, i => BitConverter.ToUInt32(raw, i * 4));
                case 9:
                    return Many(raw.Length / 4, i => BitConverter.ToInt32(raw, i * 4));
                case 5:
                    return Many(raw.Length / 8, i => Rational(BitConverter.ToUInt32(raw, i * 8), BitConverter.ToUInt32(raw, i * 8 + 4)));
                case 10:
                    return Many(raw.Length / 8, i => Rational(BitConverter.ToInt32(raw, i * 8), BitConverter.ToInt32(raw, i * 8 + 4)));
                default:
                    return null;
            }
        }

        private static double Rational(double numerator, double denominator)
        {
            return denominator == 0 ? 0 : numerator / denominator;
        }

        private static object Many(int count, Func<int, object> read)
        {
            if (count == 1)
            {
                return read(0);
            }

            var result = new object[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = read(i);
            }

            return result;
        }
    }
}
