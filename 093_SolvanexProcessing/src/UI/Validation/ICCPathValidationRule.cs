using Solvanex.Processing.Properties;
using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace Solvanex.Processing.UI.Validation
{
    /// <summary>
    /// This validation check if the value exists
    /// </summary>
    public class ICCPathValidationRule : ValidationRule
    {
        /// <summary>
        /// Implements validation logic for this rule.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>
        /// A <see cref="T:System.Windows.Controls.ValidationResult" /> object.
        /// </returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A non-string value makes the cast throw. Every exception falls through to the same
            // file-not-found result, so all failures show one message.
            try
            {
                if (value != null)
                {
                    //We export, let's check if the ICC is valid
                    var path = (string)value;
                    // An empty path is rejected outright. A directory path also fails, because
                    // File.Exists is false for folders.
                    if (path != string.Empty && File.Exists(path))
                        return new ValidationResult(true, null);
                }
            }
            catch
            {
                //Invalid character(s)
                //Intercepts argument-null exceptions as well
            }

            //Invalid
            return new ValidationResult(false, Resources.OutputSettingsErrorFileNotFound);
        }
    }
}
