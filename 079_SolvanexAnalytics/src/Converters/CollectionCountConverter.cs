namespace Solvanex.Analytics.Converters
{
    using System.Collections;

    using Solvanex.Analytics.Interfaces;

    using LandeZa.OpticsPro.DopCommon.Extensions;

    /// <summary>
    /// Converts an <see cref="ICollection"/> or  <see cref="IEnumerable"/> in an <see cref="int"/> corresponding to the number of elements.
    /// </summary>
    public class CollectionCountConverter : IAnalyticsValueConverter
    {
        /// <summary>
        /// Convert a value to another.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, object parameter = null)
        {
            // ICollection is checked first so that Count is read directly without enumerating.
            var collection = value as ICollection;
            if (collection != null)
            {
                return collection.Count;
            }

            // Other enumerables are counted by enumeration. A string is an IEnumerable too and
            // lands here.
            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                return enumerable.Count();
            }

            // Anything else, including null, is returned unchanged.
            return value;
        }
    }
}
