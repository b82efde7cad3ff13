using System;
using System.IO;
using System.Windows.Controls;
using System.Globalization;

namespace LandeZa.OpticsPro.UI.Process
{
    public class ICCPathValidationRule : ValidationRule
    {
        /// <summary>
        /// This function is executed by Validation network to verify the new value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                if (value != null)
                {
                    String str = (String)value;
                    // The file must exist when the rule runs, so an empty or null value always
                    // fails.
                    if ((str != String.Empty) && File.Exists(str))
                        return new ValidationResult(true, null);
                }
            }
            catch
            { }

            return new ValidationResult(false, Properties.Resources.OutputSettingsErrorFileNotFound);
        }
    }
}
