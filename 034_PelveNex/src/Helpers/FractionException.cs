/*
 * Exception carrying only a message and the exception that caused it.
 */
using System;

namespace PelveNex.Helpers
{
    public class FractionException : Exception
    {
        public FractionException(string Message, Exception InnerException)
            : base(Message, InnerException)
        { }
    }
}
