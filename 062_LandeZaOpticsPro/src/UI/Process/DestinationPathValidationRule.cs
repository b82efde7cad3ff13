using System.Windows.Controls;
using System.Globalization;

namespace LandeZa.OpticsPro.UI.Process
{
    public class DestinationPathValidationRule : ValidationRule
    {
        /// <summary>
        /// This function is executed by Validation network to verify the new value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string str = (string)value;
            // Check over 240 characters
            if (str.Length > 240)
                return new ValidationResult(false, Properties.Resources.OutputSettingsErrorInvalidPathOrFileName);
            // Check empty string
            if (str.Length == 0)
                return new ValidationResult(true, null);
            try
            {
                // FileInfo is built only so its constructor throws on a malformed path; the object
                // is not used.
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(str);
                return new ValidationResult(true, null);
            }
            catch
            {
                return new ValidationResult(false, Properties.Resources.OutputSettingsErrorInvalidPathOrFileName);
            }
        }
    }
}
