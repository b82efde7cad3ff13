/*
 * Abstract base for the remote failures, derived from DopCorException so handlers catching that
 * type also catch these.
 */
using System;

using PelveNex.DopCor.Exceptions;

namespace PelveNex.DopCor.Remote.Exceptions
{
    public abstract class RemoteException : DopCorException
    {
        public RemoteException(string message, Exception innerException) : base(message, innerException) { }
    }
}
