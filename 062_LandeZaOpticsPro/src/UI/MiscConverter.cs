using System.Collections;
using System.Collections.Generic;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Filters an untyped list down to the items of type T; items of other types and null entries
    /// are skipped, and an empty input gives an empty list.
    /// </summary>
    public class MiscConverter<T> where T : class
    {
        /// <summary>
        /// Build a typed list with the items of the given list that are of type T
        /// </summary>
        /// <param name="i_list">Source list</param>
        /// <returns>The typed list</returns>
        public static List<T> Convert(IList i_list)
        {
            List<T> result = new List<T>();
            foreach (object item in i_list)
            {
                if (item is T)
                {
                    result.Add(item as T);
                }
            }
            return result;
        }
    }
}
