using System;

namespace PelveNex.IO.Exceptions
{
    /// <summary>
    /// A folder path that is not rooted or holds characters Windows forbids in names.
    /// </summary>
    public class InvalidFolderPathException : Exception
    {
        public InvalidFolderPathException(string path)
            : base(string.Format("The folder path '{0}' is not valid", path))
        { }
    }
}
