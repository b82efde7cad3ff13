/*
 * When the control loads, its data context is cast to the export view model and its automatic
 * login check is started, so an existing authentication is picked up.
 */
using System.Windows;

namespace FacebookExport.Views
{
	/// <summary>
	/// Logique d'interaction pour FacebookExportControl.xaml
	/// </summary>
	public partial class FacebookExportControl
	{
		public FacebookExportControl()
		{
			InitializeComponent();
		}

		private void FacebookExportControl_OnLoaded(object sender, RoutedEventArgs e)
		{
			var viewModel = (ViewModels.FacebookExportControlViewModel)DataContext;
			viewModel.AutoLogInCommand.Execute(null);
		}
	}
}
