/*
 * Prompt for a name, bound to its own properties through DataContext. Each text change recomputes
 * IsValid by checking the typed name against ForbiddenValues with Contains. When ForbiddenValues
 * is null, every name is valid. OnSave and OnCancel set DialogResult to true or false, which
 * closes a window opened with ShowDialog.
 */
namespace PelveNex.UI.UI.Controls
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using Solvanex.UI.Controls;

	/// <summary>
	/// Interaction logic for SaveAsDialogBox.xaml
	/// </summary>
	public partial class SaveAsDialogBox : DopWindow
	{
		/// <summary>
		/// IsValid drives the accept button's IsEnabled and starts true; it turns false while the
		/// name equals one of ForbiddenValues.
		/// </summary>
		public static readonly DependencyProperty ForbiddenValuesProperty = DependencyProperty.Register("ForbiddenValues", typeof(IEnumerable<string>), typeof(SaveAsDialogBox), new PropertyMetadata(null));

		public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register("IsValid", typeof(bool), typeof(SaveAsDialogBox), new PropertyMetadata(true));


		public SaveAsDialogBox(string title, string oklabel, string name, IEnumerable<string> forbiddenValues = null)
		{
			this.InitializeComponent();
			this.Title = title;
			this.OkButtonLabel = oklabel;
			this.ForbiddenValues = forbiddenValues;
			// SaveAsName and OkButtonLabel raise no change notification, so they get their values
			// before DataContext points at this window.
			this.SaveAsName = name;
			this.DataContext = this;

			this.NameTextBox.Loaded += this.OnNameTextBoxLoaded;
			// Within this class, IsValid is set only here, so it keeps its default of true until
			// the first text change.
			this.NameTextBox.TextChanged += (s, e) => this.IsValid = this.ForbiddenValues == null || !this.ForbiddenValues.Contains(this.NameTextBox.Text);
		}

		public IEnumerable<string> ForbiddenValues
		{
			get
			{
				return (IEnumerable<string>)this.GetValue(ForbiddenValuesProperty);
			}
			set
			{
				this.SetValue(ForbiddenValuesProperty, value);
			}
		}

		public bool IsValid
		{
			get
			{
				return (bool)this.GetValue(IsValidProperty);
			}
			set
			{
				this.SetValue(IsValidProperty, value);
			}
		}

		public string OkButtonLabel { get; private set; }

		public string SaveAsName { get; set; }

		private void OnSave(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void OnNameTextBoxLoaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing first makes the focus and select-all happen only on the first load.
			this.NameTextBox.Loaded -= this.OnNameTextBoxLoaded;
			this.NameTextBox.Focus();
			this.NameTextBox.SelectAll();
		}
	}
}
