using Solvanex.Search.Interfaces;
using Solvanex.Analytics.Interfaces;

namespace Solvanex.Search.Converters
{
    /// <summary>
    /// Converter converting an <see cref="ISearchResultItemViewModel"/> to a bool indicating if it is available.
    /// </summary>
    public class AvailableSearchResultItemConverter : IAnalyticsValueConverter
    {
        /// <summary>
        /// Any value that is not an ISearchResultItemViewModel, including null, converts to false.
        /// </summary>
        public object Convert(object value, object parameter = null)
        {
            ISearchResultItemViewModel item = value as ISearchResultItemViewModel;
           
            return item != null ? item.CanSelect() : false;
        }
    }
}
