using System;

namespace PelveNex.DopCor.Exceptions
{
    /// <summary>
    /// Process cancelled exception
    /// </summary>
    [Serializable]
    public class ProcessCancelledException : DopCorException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessCancelledException"/> class.
        /// </summary>
        /// <param name="message">message to log</param>
        public ProcessCancelledException(string message)
             :base(message, null)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessCancelledException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public ProcessCancelledException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
