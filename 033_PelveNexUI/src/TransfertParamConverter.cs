/*
 * Abstract base for one-way converters. Subclasses supply Convert and may remap the destination
 * property, which by default is returned unchanged. ConvertBack always throws, so bindings using
 * it cannot write back.
 */
using System;
using System.Windows.Data;
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    public abstract class TransfertParamConverter : IValueConverter
    {
        #region IValueConverter Members

        public abstract object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        public virtual IProperty ConvertDestinationProperty(IProperty i_propDestOrig, object i_prov)
        {
            return i_propDestOrig;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
