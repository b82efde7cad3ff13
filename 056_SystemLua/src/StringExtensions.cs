/*
 * Reports whether a string contains any of several substrings, matching ordinally and stopping at
 * the first hit.
 */
namespace System.Lua
{
    public static class StringExtensions
    {
        public static bool ContainsAny(this string value, string[] substrings)
        {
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
