using System;

namespace PelveNex.IO.Exceptions
{
    /// <summary>
    /// Status of an operation that never ran, because its group was cancelled or failed first.
    /// </summary>
    public class NotExecutedException : Exception
    {
        public NotExecutedException()
            : base("The operation was not executed")
        { }
    }
}
