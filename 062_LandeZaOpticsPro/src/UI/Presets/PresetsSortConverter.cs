/*
 * WPF value converter that turns a collection of preset display items into its default collection
 * view, sorted so containers come before presets and each group is ordered by Name. Only one-way
 * binding is supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.ComponentModel;
using LandeZa.OpticsPro.Interfaces.UI.Presets;

namespace LandeZa.OpticsPro.UI.Presets
{
    /// <summary>
    /// Converter that sort MenusCollectionViewModel items in ascending order, first are sorted by IsContainer then by Name.
    /// </summary>
    public class PresetsSortConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var view = value as IEnumerable<IPresetDisplayInfo>;

            if (null == view)
            {
                // Input that is not an enumerable of display items passes through unchanged.
                return value;
            }

            // The default view is shared per source collection, so this sort applies to every
            // binding using that view. The cast throws if the default view is not a
            // ListCollectionView.
            var retVal = (ListCollectionView)CollectionViewSource.GetDefaultView(view);
            // Descending on a boolean puts true first, so category containers precede individual
            // presets.
            retVal.SortDescriptions.Add(new SortDescription("IsContainer", ListSortDirection.Descending));
            retVal.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so the binding cannot push values back to the
            // source.
            throw new NotSupportedException();
        }
    }
}
