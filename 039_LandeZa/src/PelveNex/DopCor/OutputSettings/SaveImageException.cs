/*
 * Image saving error that carries a status code and a format parameter, and builds its message
 * from the localized description of that code. The code and the parameter survive binary
 * serialization through GetObjectData and the serialization constructor.
 */
using System;
using PelveNex.DopCor.Exceptions;
using PelveNex.LocalizationHelpers;

namespace PelveNex.DopCor.OutputSettings
{
    [Serializable]
    public class SaveImageException : DopCorException
    {
        private readonly SaveImageStatusCode statusCode;
        private readonly string parameter = string.Empty;

        /// <summary>
        /// Reads back the StatusCode and Parameter entries written by GetObjectData; the code
        /// travels as an int and is cast back to the enum.
        /// </summary>
        public SaveImageException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            statusCode = (SaveImageStatusCode)info.GetInt32("StatusCode");
            parameter = info.GetString("Parameter");
        }

        public SaveImageException(string message, Exception innerException = null) : base(message, innerException)
        {
        }

        public SaveImageException(SaveImageStatusCode statusCode, Exception innerException = null) : this(statusCode, string.Empty, innerException)
        {
        }

        public SaveImageException(SaveImageStatusCode statusCode, string parameter, Exception innerException = null) : base(GetLocalizedMessage(statusCode, parameter), innerException)
        {
            this.statusCode = statusCode;
            this.parameter = parameter;
        }

        public override string Message
        {
            get
            {
                // The message-only constructor leaves the code at its default, so the plain base
                // message is returned; otherwise the text is rebuilt on every read.
                if (statusCode == default(SaveImageStatusCode))
                {
                    return base.Message;
                }

                return GetLocalizedMessage(statusCode, parameter);
            }
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("StatusCode", (int)statusCode);
            info.AddValue("Parameter", parameter);
        }

        private static string GetLocalizedMessage(SaveImageStatusCode statusCode, string parameter)
        {
            // The enum description serves as the format string, with parameter filling its {0}
            // slot.
            return string.Format(LocalizedEnumConverter.GetEnumDescription(statusCode), parameter);
        }
    }
}
