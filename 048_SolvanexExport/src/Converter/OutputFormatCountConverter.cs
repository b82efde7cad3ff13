/*
 * Counts the enabled output settings of one format in an IOutputSettingsContainer, and returns 0
 * for any other value.
 */
using System;
using System.Linq;
using Solvanex.Analytics.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using Solvanex.Export.Interfaces.Session;

namespace Solvanex.Export.Converter
{
    class OutputFormatCountConverter : IAnalyticsValueConverter
    {
        #region Implementation of IAnalyticsValueConverter

        public object Convert(object value, object parameter)
        {
            var session = value as IOutputSettingsContainer;

            if (session != null)
            {
                // The parameter must be a boxed OutputFormatType, or the cast throws. For example,
                // two enabled settings and one disabled setting of that format give 2.
                var format = (OutputFormatType) parameter;
                return session.OutputSettingsCollection.Count(x => x.Enabled && x.FormatType == format);
            }

            return 0;
        }

        #endregion
    }
}
