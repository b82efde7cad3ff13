/*
 * Gives the number of items finished without errors, taken from the multiple progression wrapped
 * by a WeightedProgressionDecorator. It returns 0 for any other value and, unlike the error count,
 * does not check the status.
 */
using Solvanex.Analytics.Interfaces;
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Analytics
{
    class NoErrorProgressionCountConverter : IAnalyticsValueConverter
    {
        #region Implementation of IAnalyticsValueConverter

        public object Convert(object value, object parameter = null)
        {
            var progression = value as WeightedProgressionDecorator;
            if (progression != null)
            {
                // Decorated must implement IMultipleProgression, or the cast throws.
                var multipleProgression = (IMultipleProgression)progression.Decorated;
                return multipleProgression.FinishedWithoutErrorsCount;
            }

            return 0;
        }

        #endregion
    }
}
