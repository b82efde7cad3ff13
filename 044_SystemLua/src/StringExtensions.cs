namespace System.Lua
{
	public static class StringExtensions
	{
		/// <summary>
		/// Determines whether the specified instance contains any of substrings.
		/// </summary>
		/// <param name="value">Instance to check for substring matching.</param>
		/// <param name="substrings">Substrings to seek.</param>
		/// <returns><c>true</c> if <paramref name="value"/> contains any of <paramref name="substrings"/>, <c>false</c> otherwise.</returns>
		/// <remarks>Match is case-sensitive.</remarks>
		public static bool ContainsAny(this string value, string[] substrings)
		{
			// value must be non-null; an empty entry in substrings matches every string, and the
			// first hit returns.
			foreach (var substring in substrings)
			{
				if (value.Contains(substring))
				{
					return true;
				}
			}

			return false;
		}
	}
}
