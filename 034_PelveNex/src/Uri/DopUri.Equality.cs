using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelveNex.Uri
{
    /// <summary>
    /// Value equality of <see cref="DopUri"/>: settings, presets, watermarks and ICC profiles
    /// compare uris built from the same path as equal.
    /// </summary>
    [TypeConverter(typeof(DopUriConverter))]
    public partial class DopUri
    {
        /// <summary>
        /// Two uris are equal when scheme, host, path and query are equal (scheme and host in any
        /// letter case).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DopUri;
            return other != null && this.uri.Equals(other.uri);
        }

        public override int GetHashCode()
        {
            return this.uri.GetHashCode();
        }

        /// <summary>
        /// Compares uris on scheme, host and path only, so the same folder with another query
        /// (DisplayName, TreePath, ...) is the same key.
        /// </summary>
        public class IgnoreQueryEqualityComparer : IEqualityComparer<IDopUri>
        {
            public bool Equals(IDopUri x, IDopUri y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x == null || y == null)
                {
                    return false;
                }

                return string.Equals(WithoutQuery(x), WithoutQuery(y), StringComparison.Ordinal);
            }

            public int GetHashCode(IDopUri obj)
            {
                return obj == null ? 0 : StringComparer.Ordinal.GetHashCode(WithoutQuery(obj));
            }

            private static string WithoutQuery(IDopUri uri)
            {
                return new System.Uri(uri.EncodedUri).GetComponents(UriComponents.SchemeAndServer | UriComponents.Path, UriFormat.UriEscaped);
            }
        }
    }
}
