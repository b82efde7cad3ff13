/*
 * A WPF validation rule that rejects a value equal to one of the strings in a bindable list of
 * forbidden values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelveNex.UI.UI.Validation
{
	
	public class InvalidValuesValidationRule : ValidationRule
	{
		public StringCollectionHost InvalidValues { get; set; }

		#region ValidationRule Overrides to Implement

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			IEnumerable<string> valuesToCheck = InvalidValues.StringCollection;
			// A null or empty list accepts every value.
			if (valuesToCheck == null || !valuesToCheck.Any())
				return new ValidationResult(true, null);

			// A value that is not a string becomes null and fails only if the list contains null.
			var stringValue = value as string;
			if (valuesToCheck.Contains(stringValue))
				return new ValidationResult(false, null);

			return new ValidationResult(true, null);
		}

		#endregion
	}
}
