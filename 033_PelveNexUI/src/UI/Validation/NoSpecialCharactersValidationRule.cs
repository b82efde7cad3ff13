/*
 * A WPF validation rule that rejects text containing any character the platform does not allow in
 * file names.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace PelveNex.UI.UI.Validation
{
	
	public class NoSpecialCharactersValidationRule : ValidationRule
	{
		private readonly char[] specialCharacters;


		public NoSpecialCharactersValidationRule()
		{
			specialCharacters = Path.GetInvalidFileNameChars();
		}


		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			var valueAsString = value as string;
			// Null, empty and whitespace-only text pass.
			if (string.IsNullOrWhiteSpace(valueAsString))
				return new ValidationResult(true, null);

			var characters = valueAsString.ToCharArray();

			// Any character in both sets fails the text; for example, the slash in a/b.
			if (specialCharacters.Intersect(characters).Any())
				return new ValidationResult(false, null);

			return new ValidationResult(true, null);
		}
	}
}
