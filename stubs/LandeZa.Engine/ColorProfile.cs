// Stand-in for the native LandeZa image engine's colour spaces (ICC profiles): it reads an ICC
// file's header (profile class, data colour space) and its description tag, and knows the built-in
// sRGB and Adobe RGB spaces. It converts no pixels.
namespace LandeZa
{
    using System;
    using System.IO;
    using System.Text;

    public sealed class ColorProfile
    {
        private ColorProfile(string profileClass, string dataSpace, string description)
        {
            ProfileClass = profileClass;
            DataSpace = dataSpace;
            Description = description;
        }

        public static readonly ColorProfile SRgb = new ColorProfile("mntr", "RGB", "sRGB IEC61966-2.1");

        public static readonly ColorProfile AdobeRgb = new ColorProfile("mntr", "RGB", "Adobe RGB (1998)");

        /// <summary>ICC profile class signature: scnr, mntr, prtr, link, spac, abst or nmcl.</summary>
        public string ProfileClass { get; private set; }

        /// <summary>ICC data colour space signature, trimmed: RGB, CMYK, GRAY, Lab, ...</summary>
        public string DataSpace { get; private set; }

        public string Description { get; private set; }

        /// <summary>Reads an ICC profile file: null when it is missing or not an ICC profile.</summary>
        public static ColorProfile Load(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            byte[] data = File.ReadAllBytes(path);
            if (data.Length < 132 || Ascii(data, 36, 4) != "acsp")
            {
                return null;
            }

            return new ColorProfile(Ascii(data, 12, 4), Ascii(data, 16, 4).Trim(), ReadDescription(data) ?? string.Empty);
        }

        private static string Ascii(byte[] data, int offset, int count)
        {
            return Encoding.ASCII.GetString(data, offset, count);
        }

        private static uint BigEndian(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        // The 'desc' tag: an ICC v2 textDescription (ASCII) or an ICC v4 multiLocalizedUnicode
        // (first record, UTF-16BE).
        private static string ReadDescription(byte[] data)
        {
            uint count = BigEndian(data, 128);
            for (int i = 0; i < count && 132 + i * 12 + 12 <= data.Length; i++)
            {
                int entry = 132 + i * 12;
                if (Ascii(data, entry, 4) != "desc")
                {
                    continue;
                }

                int offset = (int)BigEndian(data, entry + 4);
                int size = (int)BigEndian(data, entry + 8);
                if (offset < 0 || size < 12 || offset + size > data.Length)
                {
                    return null;
                }

                string type = Ascii(data, offset, 4);
                if (type == "desc")
                {
                    int length = (int)Math.Min(BigEndian(data, offset + 8), (uint)(size - 12));
                    return Ascii(data, offset + 12, length).TrimEnd('\0');
                }

                if (type == "mluc" && size >= 28)
                {
                    int length = (int)BigEndian(data, offset + 20);
                    int start = offset + (int)BigEndian(data, offset + 24);
                    return start + length <= data.Length ? Encoding.BigEndianUnicode.GetString(data, start, length).TrimEnd('\0') : null;
                }

                return null;
            }

            return null;
        }
    }
}
