/*
 * Abstract, serializable exception bases for image, Exif and engine errors. Each one forwards its
 * four constructors unchanged to Exception. Each requires subclasses to report a code from its own
 * status enum.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Exceptions 
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public abstract class ImageException : Exception
    {
        public ImageException()
        {
        }

        public ImageException(string message)
            : base(message)
        {
        }

        public ImageException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Used when a serialized instance is rebuilt; a subclass that adds fields needs its own
        /// such constructor to restore them.
        /// </summary>
        public ImageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public abstract ImageStatusCode StatusCode { get; }
    }

    [Serializable]
    public abstract class ExifException : Exception
    {
        public ExifException()
        {
        }

        public ExifException(string message)
            : base(message)
        {
        }

        public ExifException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public ExifException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public abstract ExifStatusCode StatusCode { get; }
    }
    [Serializable]
    public abstract class EngineException : Exception
    {
        public EngineException()
        {
        }

        public EngineException(string message)
            : base(message)
        {
        }

        public EngineException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public EngineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Each concrete subclass supplies this value. EngineException is also the type that the
        /// agent and target handler delegates pass along with their results.
        /// </summary>
        public abstract EngineStatusCode StatusCode { get; }
    }
}
