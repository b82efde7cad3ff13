/*
 * Reads typed flags and values out of a string-keyed object dictionary, treating a missing key as
 * a non-match rather than an error.
 */
using System.Collections.Generic;

namespace LandeZa.OpticsPro.DopCompatibility.V7.CorrectionSettings
{
    /// <summary>
    /// Utility methods that appear on IDictionary inteface implementations
    /// </summary>
    public static class DictionaryExtensions
    {
        public static bool IsTrue( this IDictionary<string , object> dict , string key )
        {
            object val;
            // A missing key gives false, and a stored null converts to false, so for a null value
            // IsTrue is false while IsFalse is true.
            return dict.TryGetValue( key , out val ) && System.Convert.ToBoolean( val );

        }

        public static bool IsFalse( this IDictionary<string , object> dict , string key )
        {
            object val;
            return dict.TryGetValue( key , out val ) && !System.Convert.ToBoolean( val );
        }

        public static T GetValue<T>( this IDictionary<string , object> dict , string key )
            where T : class
        {
            object val;
            // This is an explicit cast, so a stored value of another type throws
            // InvalidCastException instead of yielding null.
            return dict.TryGetValue( key , out val ) ? (T) val : null;
        }
        public static bool IsEqual(this IDictionary<string, object> dict, string key, object value)
        {
            object val;
            return dict.TryGetValue(key, out val) && val.Equals(value);
        }
    }


}
