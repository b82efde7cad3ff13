/*
 * Holds a string collection as a dependency property, so a data binding can set it and a
 * validation rule such as InvalidValuesValidationRule can read it.
 */
using System.Collections.Generic;
using System.Windows;

namespace PelveNex.UI.UI.Validation
{
	
	public class StringCollectionHost : DependencyObject
	{
		public IEnumerable<string> StringCollection
		{
			get { return (IEnumerable<string>)GetValue(StringCollectionProperty); }
			set { SetValue(StringCollectionProperty, value); }
		}

		public static readonly DependencyProperty StringCollectionProperty =
			DependencyProperty.Register("StringCollection", typeof(IEnumerable<string>), typeof(StringCollectionHost), null);
	}
}
