using System;

namespace PelveNex.IO.Exceptions
{
    /// <summary>
    /// The new name of a renamed folder is taken by another folder or file.
    /// </summary>
    public class DirectoryAlreadyExistsException : Exception
    {
        public DirectoryAlreadyExistsException(string path)
            : base(string.Format("The folder '{0}' already exists", path))
        { }
    }
}
