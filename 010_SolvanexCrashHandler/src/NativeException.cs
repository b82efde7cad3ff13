/*
 * Exception type that carries only a message.
 */
namespace Solvanex.CrashHandler
{
    using System;

    public class NativeException : Exception
    {
        public NativeException(string message)
            : base(message)
        {
        }
    }
}
