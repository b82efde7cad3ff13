// Stand-in for LuaInterface.LuaException (the LuaInterface library is not served): thrown in place of NLua's LuaException.
using System;

namespace LuaInterface
{
	/// <summary>
	/// The exception thrown when Lua code fails to parse or to run.
	/// </summary>
	[Serializable]
	public class LuaException : Exception
	{
		public LuaException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
