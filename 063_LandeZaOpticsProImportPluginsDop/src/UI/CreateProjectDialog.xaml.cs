using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.UI
{
	/// <summary>
	/// Displays project creation when dropping files directly on project list
	/// </summary>
	public partial class CreateProjectDialog : Window
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CreateProjectDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Prevents closing if window is closed without interaction (alt f4, dialog.Close())
		/// </summary>
		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			// Closing without a DialogResult, such as Alt+F4 or a plain Close call, is cancelled,
			// so only code that sets DialogResult can close the dialog.
			if (DialogResult == null)
			{
				e.Cancel = true;
			}
		}
	}
}
