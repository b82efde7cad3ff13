/*
 * Carries an EngineStatusCode alongside the usual message and inner exception, and reports it
 * through the overridden StatusCode. The code also survives binary serialization: GetObjectData
 * stores it as an int under "StatusCode", and the serialization constructor reads it back from
 * that same key.
 */
namespace PelveNex.CorrectionEngine.Engine
{
    using System;
    using System.Runtime.Serialization;
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;

    /// <summary>
    /// The error the engine records for a target at a scale and passes to the prepared and
    /// processed handlers.
    /// </summary>
    [Serializable]
    public class AgentException : EngineException
    {
        private readonly EngineStatusCode statusCode;

        public AgentException(EngineStatusCode statusCode, string message, Exception innerException)
            : base(message, innerException)
        {
            this.statusCode = statusCode;
        }

        protected AgentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Key and int cast must match GetObjectData, or GetInt32 throws on deserialization.
            statusCode = (EngineStatusCode)info.GetInt32("StatusCode");
        }

        public override EngineStatusCode StatusCode
        {
            get { return statusCode; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base first, so the message and inner exception are stored too.
            base.GetObjectData(info, context);
            info.AddValue("StatusCode", (int)statusCode);
        }
    }
}
