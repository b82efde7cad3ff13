using System;
using System.Globalization;
using System.IO;
using System.Windows.Controls;

namespace Solvanex.UI.ValidationRules
{
    /// <summary>
    /// Null or empty passes; a name fails if it holds a character listed by GetInvalidFileNameChars
    /// or if the FileInfo constructor throws on it.
    /// </summary>
    public class InvalidFileNameCharsValidationRule : ValidationRule
    {
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            // This cast throws when the bound value is not a string.
            var filename = (String)value;

            if (String.IsNullOrEmpty(filename))
            {
                // Required validation is performed by RequiredValidationRule
                return ValidationResult.ValidResult;
            }

            if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                return new ValidationResult(false, null);
            }

            // The FileInfo is built only to see whether it throws; any exception marks the name
            // invalid.
            try
            {
                // Check for XPS, 9856, only throws exception on device names
                FileInfo fi = new FileInfo(filename);
                return ValidationResult.ValidResult;
            }
            catch
            {
                // Invalid chars, but will not be caught in FileInfo for some reason.
                return new ValidationResult(false, null);
            }
        }
    }
    /// <summary>
    /// Same checks for folder paths, using GetInvalidPathChars and DirectoryInfo, so separators are
    /// allowed here.
    /// </summary>
    public class InvalidPathCharsValidationRule : ValidationRule
    {
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            var filename = (String)value;

            if (String.IsNullOrEmpty(filename))
            {
                // Required validation is performed by RequiredValidationRule
                return ValidationResult.ValidResult;
            }

            if (filename.IndexOfAny(System.IO.Path.GetInvalidPathChars()) != -1)
            {
                return new ValidationResult(false, null);
            }
            try
            {
                // Check for XPS, 9856, only throws exception on device names
                DirectoryInfo dir = new DirectoryInfo(filename);
                return ValidationResult.ValidResult;
            }
            catch
            {
                // Invalid chars, but will not be caught in DirectoryInfo for some reason.
                return new ValidationResult(false, null);
            }
        }
    }
}
