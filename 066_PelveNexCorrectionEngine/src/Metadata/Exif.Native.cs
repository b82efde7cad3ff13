using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelveNex.CorrectionEngine.Interfaces.Metadata;

namespace PelveNex.CorrectionEngine.Metadata
{
    public partial class Exif
    {
        internal Exif(LandeZa.Exif nativeExif)
            : base(nativeExif)
        {
        }

        /// <summary>
        /// Copies the tags of another Exif, so the copy can be changed without touching the source.
        /// </summary>
        public Exif(Exif other)
            : base(new LandeZa.Exif(other.NativeExif))
        {
        }

        /// <summary>
        /// The native metadata; an Exif built empty gets an empty one on first use.
        /// </summary>
        internal LandeZa.Exif NativeExif
        {
            get
            {
                var exif = (LandeZa.Exif)NativeObject;
                if (exif == null)
                {
                    exif = new LandeZa.Exif();
                    AttachNativeObject(exif);
                }
                return exif;
            }
        }

        public uint Count
        {
            get { return (uint)NativeExif.Count; }
        }

        public IntPtr ExifData
        {
            get { return IntPtr.Zero; }
        }

        /// <summary>
        /// A missing tag reads as null; setting null removes the tag.
        /// </summary>
        public object this[IExifKey key]
        {
            get { return NativeExif.Get(key.Key); }
            set { NativeExif.Set(key.Key, value); }
        }

        public void Remove(IExifKey key)
        {
            NativeExif.Remove(key.Key);
        }

        /// <summary>
        /// The description is the value as text; arrays are joined with spaces.
        /// </summary>
        public bool TryGetDescription(IExifKey key, out string value)
        {
            object raw = this[key];
            if (raw == null)
            {
                value = null;
                return false;
            }

            var array = raw as Array;
            value = array != null
                ? string.Join(" ", array.Cast<object>().Select(o => Convert.ToString(o, CultureInfo.InvariantCulture)))
                : Convert.ToString(raw, CultureInfo.InvariantCulture);
            return true;
        }

        public IEnumerable<IExifKey> GetAllKeys()
        {
            return NativeExif.Keys.Select(k => (IExifKey)new ExifKey(k)).ToList();
        }
    }
}
