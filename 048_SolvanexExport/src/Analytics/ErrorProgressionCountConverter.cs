/*
 * Counts how many finished items of an export progression ended with errors, for analytics. It
 * returns 0 when the value is not a WeightedProgressionDecorator or its status is Error.
 */
using Solvanex.Analytics.Interfaces;
using LandeZa.OpticsPro.DopCommon.Progression;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Analytics
{
    class ErrorProgressionCountConverter : IAnalyticsValueConverter
    {
        #region Implementation of IAnalyticsValueConverter

        public object Convert(object value, object parameter = null)
        {
            var progression = value as WeightedProgressionDecorator;
            if (progression != null && progression.Status != ProgressionStatus.Error)
            {
                // Decorated must implement IMultipleProgression, or the cast throws. For example,
                // FinishedCount 10 and FinishedWithoutErrorsCount 7 give 3.
                var multipleProgression = (IMultipleProgression) progression.Decorated;
                return multipleProgression.FinishedCount - multipleProgression.FinishedWithoutErrorsCount;
            }

            return 0;
        }

        #endregion
    }
}
