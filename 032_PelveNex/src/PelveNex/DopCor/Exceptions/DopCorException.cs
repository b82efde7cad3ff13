/*
 * Common base exception for this area, with message and inner-exception constructors plus a
 * serialization constructor so instances can be rebuilt from SerializationInfo.
 */
using System;

using PelveNex.Logger;
using System.Runtime.Serialization;

namespace PelveNex.DopCor.Exceptions
{
    [Serializable]
    public class DopCorException : Exception
    {
        public DopCorException(string message, Exception innerException) : base(message, innerException) { }

        public DopCorException(string message) : base(message, null) { }

        public DopCorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
