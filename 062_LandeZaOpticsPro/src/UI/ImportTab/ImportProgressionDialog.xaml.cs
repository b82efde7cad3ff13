/*
 * Code-behind for the modal import progress window. It refuses every close attempt until
 * DialogResult has been set.
 */
using System.ComponentModel;

using Solvanex.UI.Controls;

using GalaSoft.MvvmLight;

namespace LandeZa.OpticsPro.UI.ImportTab
{
	/// <summary>
	/// Logique d'interaction pour ImportProgressionDialog.xaml
	/// </summary>
	public partial class ImportProgressionDialog : DopWindow
	{
		#region Life

		public ImportProgressionDialog()
		{
			InitializeComponent();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// A null DialogResult means the close did not come from code, for example from the
		/// title-bar button, so it is cancelled. ImportTabItem sets DialogResult to true before
		/// calling Close.
		/// </summary>
		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			if (DialogResult == null)
			{
				e.Cancel = true;
			}
		}

		#endregion
	}
}
