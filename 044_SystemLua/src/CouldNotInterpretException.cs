/*
 * The exception raised when Lua text cannot be run. LuaReader throws it with the LuaException as
 * the inner exception after tracing both the error and the chunk.
 */
using System.Runtime.Serialization;

namespace System.Lua
{
	/// <summary>
	/// The exception thrown when Lua code cannot be parsed using LuaInterface library.
	/// </summary>
#pragma warning disable CA2237 // Mark ISerializable types with serializable
	[Serializable]
	public class CouldNotInterpretException : Exception
	{
		public CouldNotInterpretException()
		{
		}

		public CouldNotInterpretException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public CouldNotInterpretException(string message)
			: base(message)
		{
		}

#pragma warning disable SYSLIB0051
		protected CouldNotInterpretException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
#pragma warning restore SYSLIB0051
	}
#pragma warning restore CA2237 // Mark ISerializable types with serializable
}
