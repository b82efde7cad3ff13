/*
 * Wraps native metadata and offers typed lookup. TryGetValue reads the indexer, returns false for
 * null, and hands the value back as it is when the type already matches or TValue is object;
 * otherwise it converts the value with the invariant culture.
 */
using System;
using System.Globalization;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace PelveNex.CorrectionEngine.Metadata
{
    public partial class Exif : PelveNex.CorrectionEngine.Base.NativeObjectBase, IExif
    {
        private Exif()
        {
        }

        public static IExif CreateEmpty()
        {
            return new Exif();
        }

        public virtual bool TryGetValue<TValue>(IExifKey key, out TValue value)
        {
            value = default(TValue);

            object val = this[key];
            if (val == null)
            {
                return false;
            }

            // Example: a stored Int32 of 3 asked for as Double is converted to 3.0. A value that
            // cannot be converted returns false, with value left at default.
            if (!(typeof(object) == typeof(TValue) ||
                  val.GetType() == typeof(TValue)))
            {
                try
                {
                    val = Convert.ChangeType(val, typeof(TValue), CultureInfo.InvariantCulture);
                    value = (TValue)val;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                value = (TValue)val;
            }

            return true;
        }
    }
}
