using System;
using System.IO;
using System.Windows.Controls;
using System.Globalization;

namespace LandeZa.OpticsPro.UI.Process
{
    public class SuffixValidationRule : ValidationRule
    {
        /// <summary>
        /// This function is executed by Validation network to verify the new value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value throws on Length instead of returning a failed result.
            String suffix = (String)value;

            // First verify the maximum limit
            if (suffix.Length > 25)
            {
                return new ValidationResult(false, Properties.Resources.OutputSettingsErrorInvalidCharInSuffix);
            }

            // Second, check for invalid chars
            foreach (char invalidChar in Path.GetInvalidPathChars())
            {
                if (suffix.Contains(invalidChar.ToString()))
                {
                    return new ValidationResult(false, Properties.Resources.OutputSettingsErrorInvalidCharInSuffix);
                }
            }
            // Then the suffix is valid
            return new ValidationResult(true, null);
        }
    }
}
