namespace PelveNex.Uri
{
    using System;
    using System.Collections.Generic;

    using System.Linq;
    using System.Text;
    using System.Web;

    using PelveNex.Interop;

    /// <summary>
    /// Utility class to build LANDEZA Uri
    /// </summary>
    public partial class DopUri : IDopUri
    {
        /// <summary>
        /// symbol for localhost
        /// </summary>
        private const string LOCALHOST = "localhost";

        /// <summary>
        /// uri value
        /// </summary>
        private readonly Uri uri;

        /// <summary>
        /// Initializes a new instance of the <see cref="DopUri"/> class.
        /// </summary>
        /// <param name="uriString">
        /// The uri string.
        /// </param>
        /// <exception cref="NotSupportedException"> Throw if protocol is not supported</exception>
        public DopUri(string uriString)
        {
            // A scheme-relative or host-less input is rebuilt with "localhost" as host so IsLocal
            // and ToString can treat it as a local path.
            this.uri = new Uri(uriString);
            if (string.IsNullOrEmpty(uri.Host))
            {
                var newuristring = FormatUri(uri.Scheme, LOCALHOST, uri.AbsolutePath, uri.Query);
                uri = new Uri(newuristring);
            }

            // Landeza don't support file scheme (temporary)
            if (uri.Scheme == Uri.UriSchemeFile)
            {
                throw new NotSupportedException("Invalid file:// scheme");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DopUri"/> class.
        /// </summary>
        /// <param name="scheme">
        /// The uri scheme. (must be ALPHA * (ALPHA / DIGIT / "+" / "-" / "."))
        /// </param>
        /// <param name="fullname">
        /// The fullname of the current object
        /// </param>
        public DopUri(string scheme, string fullname)
            : this(scheme, fullname, null as IEnumerable<IDopUriQuery>)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DopUri"/> class.
        /// </summary>
        /// <param name="scheme">
        /// The uri scheme. (must be ALPHA * (ALPHA / DIGIT / "+" / "-" / "."))
        /// </param>
        /// <param name="fullname">
        /// The fullname of the current object
        /// </param>
        /// <param name="query">
        /// The query.
        /// </param>
        public DopUri(string scheme, string fullname, IDopUriQuery query)
            : this(scheme, fullname, new[] { query })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DopUri"/> class.
        /// </summary>
        /// <param name="scheme">
        /// The uri scheme. (must be ALPHA * (ALPHA / DIGIT / "+" / "-" / "."))
        /// </param>
        /// <param name="fullname">
        /// The fullname of the current object
        /// </param>
        /// <param name="query">
        /// The query.
        /// </param>
        /// <exception cref="System.NotSupportedException">Throw if nerwork fullname is not correct</exception>
        public DopUri(string scheme, string fullname, IEnumerable<IDopUriQuery> query)
        {
            if (string.IsNullOrEmpty(scheme))
            {
                throw new ArgumentNullException("scheme");
            }

            if (string.IsNullOrEmpty(fullname))
            {
                throw new ArgumentNullException("fullname");
            }

            var hostname = LOCALHOST;
            var nurl = fullname;

            // Handle local of network name
            if (Shlwapi.PathIsUNC(fullname))
            {
                // For a UNC path such as \\server\share\a.jpg the first non-empty segment is the
                // host: "server".
                var s = fullname.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                hostname = s[0];


                // A UNC path naming only the host, such as \\server or \\server\, leaves no path
                // after the host separator and is rejected.
                if (fullname.Length <= (fullname.IndexOf(hostname) + hostname.Length + 1))
                {
                    throw new NotSupportedException(string.Format("Invalid network fullname '{0}'", fullname));
                }

                // IndexOf finds the first occurrence of the host text; for \\server\share\a.jpg
                // this yields "share\a.jpg".
                nurl = fullname.Substring(fullname.IndexOf(hostname) + hostname.Length + 1);
            }

            // format value
            nurl = nurl.Replace('\\', '/');
            // The whole path is encoded, so the slashes just produced become %2F and the path
            // reaches Uri as one encoded segment; ToString decodes it back.
            nurl = HttpUtility.UrlEncode(nurl);

            // build query
            string squery = null;
            if (query != null)
            {
                // Each query item's ToString is joined with '&' between items, so a single item
                // gives just its own text.
                squery = string.Join("&", query);
            }

            // The host stays "localhost" for non-UNC names, which is what IsLocal and ToString
            // test for.
            var res = FormatUri(scheme, hostname, nurl, squery);
            this.uri = new Uri(res);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is local.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is local; otherwise, <c>false</c>.
        /// </value>
        public bool IsLocal
        {
            get
            {
                return this.uri.Host == LOCALHOST;
            }
        }

        /// <summary>
        /// Gets the uri scheme.
        /// </summary>
        public string Scheme
        {
            get
            {
                return this.uri.Scheme;
            }
        }

        /// <summary>
        /// Gets the encoded URI.
        /// </summary>
        public string EncodedUri
        {
            get
            {
                return this.uri.AbsoluteUri;
            }
        }

        /// <summary>
        /// Gets the query.
        /// </summary>
        public IEnumerable<IDopUriQuery> Query
        {
            get
            {
                // Uri.Query is either empty or starts with '?', so the exception below guards a
                // shape Uri itself should not produce.
                var q = this.uri.Query;
                if (!string.IsNullOrEmpty(q))
                {

                    if (q[0] != '?')
                    {
                        throw new NotSupportedException("Unexpected query");
                    }

                    // Each '&'-separated part must be a single key=value pair; FromString throws
                    // on anything else, including an empty part from a trailing '&'.
                    var pairs = q.Substring(1).Split('&');
                    foreach (var pair in pairs)
                    {
                        // Items are produced lazily, so a malformed query throws only when the
                        // sequence is enumerated, not when the property is read.
                        yield return DopUriQuery.FromString(pair);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the scheme.
        /// </summary>
        /// <param name="sourceUri">The source URI.</param>
        /// <param name="newScheme">The new scheme.</param>
        /// <returns>
        /// The new Uri with the scheme.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Source Uri or new scheme is null</exception>
        public static IDopUri ChangeScheme(DopUri sourceUri, string newScheme)
        {
            if (sourceUri == null)
            {
                throw new ArgumentNullException("sourceUri");
            }

            if (string.IsNullOrEmpty(newScheme))
            {
                throw new ArgumentNullException("newScheme");
            }

            // AbsolutePath and Query are passed already encoded, so they are not encoded a second
            // time here.
            var res = FormatUri(newScheme, sourceUri.uri.Host, sourceUri.uri.AbsolutePath, sourceUri.uri.Query);
            return new DopUri(res);
        }

        /// <summary>
        /// Associates the passed values to build Uri and then format the value
        /// </summary>
        /// <param name="scheme">The scheme.</param>
        /// <param name="hostname">the hostname</param>
        /// <param name="filename">The file name</param>
        /// <param name="query">The query.</param>
        /// <returns>The uri in a encoded string </returns>
        private static string FormatUri(string scheme, string hostname, string filename, string query)
        {
            var sb = new StringBuilder();
            sb.Append(scheme);
            sb.Append(Uri.SchemeDelimiter);
            sb.Append(hostname);

            if (filename.Length > 0 && filename[0] != '/')
            {
                sb.Append("/");
            }

            sb.Append(filename);

            if (!string.IsNullOrEmpty(query))
            {
                // A one-character query such as "x" is appended without '?', while "?" itself is
                // kept as is.
                if (query.Length > 1 && query[0] != '?')
                {
                    sb.Append("?");
                }

                sb.Append(query);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the query value for the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value for the key</returns>
        public string GetQueryValue(string key)
        {
            // Only the first pair with a matching key is used; later duplicates are ignored, and a
            // missing key gives null.
            var query = Query.FirstOrDefault(q => q.Key == key);
            return query == null ? null : query.Value;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A path of "/" or empty names no file, so there is nothing to turn back into a file
            // name.
            if (this.uri.AbsolutePath.Length <= 1)
            {
                throw new NotSupportedException(string.Format("Invalid uri {0}", EncodedUri));
            }

            string val;
            if (this.uri.Host == LOCALHOST)
            {
                // The leading '/' is dropped so a local path reads as, for example,
                // "C:/photos/a.jpg".
                val = this.uri.AbsolutePath.Substring(1);
            }
            else
            {
                // Network names get their "//" host prefix back, with forward slashes instead of
                // backslashes.
                val = "//" + this.uri.Host + this.uri.AbsolutePath;
            }

            return HttpUtility.UrlDecode(val);
        }
    }
}
