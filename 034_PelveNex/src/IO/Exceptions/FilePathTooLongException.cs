using System;

namespace PelveNex.IO.Exceptions
{
    /// <summary>
    /// A destination path longer than Windows allows; InnerException holds the user-facing reason.
    /// </summary>
    public class FilePathTooLongException : Exception
    {
        public FilePathTooLongException(Exception innerException)
            : base("The file path is too long", innerException)
        { }
    }
}
