using System;
using System.Windows.Controls;
using System.Globalization;

namespace LandeZa.OpticsPro.UI.Process
{
    public class OutputNameTextValidationRule : ValidationRule
    {
        /// <summary>
        /// This function is executed by Validation network to verify the new value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value throws on Trim instead of returning a failed result.
            String outputName = (String)value;

            // Trimming makes a name of only whitespace, such as "   ", count as empty.
            int outputNameLength = outputName.Trim().Length;
            if (outputNameLength == 0)
            {
                return new ValidationResult(false, Properties.Resources.EmptyOutputSettingName);
            }

            return new ValidationResult(true, null);
        }
    }
}
