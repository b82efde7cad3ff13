namespace PelveNex.DopCor.Exceptions
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// The exception that is thrown when processing is cancelled
	/// </summary>
	[Serializable]
	public class ProcessCancelledException : DopCorException
	{
		/// <summary>
		/// No inner exception is kept.
		/// </summary>
		public ProcessCancelledException(string message)
			: base(message, null)
		{
		}

		/// <summary>
		/// Deserialization constructor required for a [Serializable] exception type.
		/// </summary>
		public ProcessCancelledException(
			SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
