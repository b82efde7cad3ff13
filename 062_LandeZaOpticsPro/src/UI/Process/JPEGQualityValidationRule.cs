using System.Windows.Controls;
using System.Globalization;

namespace LandeZa.OpticsPro.UI.Process
{
    public class JPEGQualityValidationRule : ValidationRule
    {
        /// <summary>
        /// This function is executed by Validation network to verify the new value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double valueInfo = 100;

            // TryParse uses the current culture, not cultureInfo, so the decimal separator follows
            // the thread culture; a failed parse falls through to the same error as an
            // out-of-range value.
            if (double.TryParse((string)value, out valueInfo))
            {
                // When the value is ok
                if ((valueInfo >= 10) && (valueInfo <= 100))
                    return new ValidationResult(true, null);
                else
                    return new ValidationResult(false, Properties.Resources.OutputSettingsErrorWrongJPEGQuality);
            }
            // Conversion has encountered problem
            return new ValidationResult(false, Properties.Resources.OutputSettingsErrorWrongJPEGQuality);
        }
    }
}
