/*
 * Defines the base exception type of the correction engine, with the four standard exception
 * constructors, including the protected one that serialization uses to rebuild an instance.
 */
namespace PelveNex.CorrectionEngine
{
    using System;
    using System.Runtime.Serialization;

    #region Exceptions
    [Serializable]
    public class CorrectionEngineException : Exception
    {
        protected CorrectionEngineException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        public CorrectionEngineException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        public CorrectionEngineException(string what) : base(what)
        {
        }

        public CorrectionEngineException()
        {
        }
    }
    #endregion
}
