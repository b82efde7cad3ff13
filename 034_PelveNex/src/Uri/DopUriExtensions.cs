using System;

namespace PelveNex.Uri
{
    /// <summary>
    /// Reads an <see cref="IDopUri"/> back as the file or folder path it was built from.
    /// </summary>
    public static class DopUriExtensions
    {
        /// <summary>
        /// Gives the path named by the uri with backslashes, for example "C:\photos\a.jpg" for a
        /// local uri and "\\server\share\a.jpg" for a network one. A uri that names no file (an
        /// empty path) has no Windows path and gives null.
        /// </summary>
        public static string ToWindowsPath(this IDopUri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            string path;
            try
            {
                path = uri.ToString();
            }
            catch (NotSupportedException)
            {
                return null;
            }

            return path == null ? null : path.Replace('/', '\\');
        }
    }
}
