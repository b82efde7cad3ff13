/*
 * Signals a failed image load, deriving from CorrectionEngineException. The protected
 * serialization constructor keeps it serializable alongside the message and inner-exception forms.
 */
using System;
using System.Runtime.Serialization;

namespace PelveNex.CorrectionEngine.Image
{
    [Serializable()]
    public class LoadImageException : CorrectionEngineException
    {
        #region Constructors
        protected LoadImageException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public LoadImageException(string message, Exception innerException) : base(message, innerException) { }

        public LoadImageException(string what) : base(what) { }
        #endregion
    }
}
