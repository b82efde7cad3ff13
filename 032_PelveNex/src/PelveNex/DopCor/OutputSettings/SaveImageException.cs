/*
 * Exception for failed image saves that carries a status code and an optional parameter. The
 * message is rebuilt from the code's localized description each time Message is read, with the
 * parameter filling {0}. Both fields travel through serialization, so a deserialized instance
 * reports the same message.
 */
namespace PelveNex.DopCor.OutputSettings
{
	using System;
	using System.Runtime.Serialization;

	using PelveNex.DopCor.Exceptions;
	using PelveNex.LocalizationHelpers;

	/// <summary>
	/// Represents errors that can occur when trying to save an output image.
	/// </summary>
	[Serializable]
	public class SaveImageException : DopCorException
	{
		private readonly SaveImageStatusCode statusCode;
		/// <summary>
		/// Starts empty so that the plain-message constructors still leave a non-null parameter.
		/// </summary>
		private readonly string parameter = string.Empty;

		public SaveImageException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// GetObjectData stores the code as an int, so it is narrowed back through short, the
			// enum's underlying type.
			this.statusCode = (SaveImageStatusCode)(short)info.GetInt32("StatusCode");
			this.parameter = info.GetString("Parameter");
		}

		public SaveImageException(string message, Exception innerException = null)
			: base(message, innerException)
		{
		}

		public SaveImageException(
			SaveImageStatusCode statusCode,
			Exception innerException = null)
			: this(statusCode, string.Empty, innerException)
		{
		}

		public SaveImageException(
			SaveImageStatusCode statusCode,
			string parameter,
			Exception innerException = null)
			: base(GetLocalizedMessage(statusCode, parameter), innerException)
		{
			this.statusCode = statusCode;
			this.parameter = parameter;
		}

		public override string Message
		{
			get
			{
				// Undefined (0) marks an instance built from a plain message. For example, new
				// SaveImageException("disk error") reports "disk error".
				if (this.statusCode == default(SaveImageStatusCode))
				{
					return base.Message;
				}

				return GetLocalizedMessage(this.statusCode, this.parameter);
			}
		}

		public override void GetObjectData(
			SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("StatusCode", (int)(short)this.statusCode);
			info.AddValue("Parameter", this.parameter);
		}

		private static string GetLocalizedMessage(
			SaveImageStatusCode statusCode,
			string parameter)
		{
			// A description containing {0} receives the parameter. For example,
			// CouldNotFindCustomICC with "x.icc" yields "ICC file x.icc could not be found" when
			// the text is not translated.
			return string.Format(LocalizedEnumConverter.GetEnumDescription(statusCode, ", "), parameter);
		}
	}
}
