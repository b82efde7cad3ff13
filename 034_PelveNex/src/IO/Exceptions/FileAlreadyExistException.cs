using System;

namespace PelveNex.IO.Exceptions
{
    /// <summary>
    /// The destination of a copy, move or rename is another file that already exists.
    /// </summary>
    public class FileAlreadyExistException : Exception
    {
        public FileAlreadyExistException(string path)
            : base(string.Format("The file '{0}' already exists", path))
        { }
    }
}
