/*
 * Loads the control bar's XAML and binds it to a fresh DustPreferencesViewModel built over the
 * preferences controller taken from the service locator.
 */
using System.Windows.Controls;
using PelveNex.Extensibility;
using Solvanex.Correction.Dust.Interfaces;
using Solvanex.Correction.Dust.ViewModel;

namespace Solvanex.Correction.Dust.PreviewTools
{
	/// <summary>
	/// Logique d'interaction pour DustToolControlBar.xaml
	/// </summary>
	public partial class DustToolControlBar : UserControl
	{
		public DustToolControlBar()
		{
			this.InitializeComponent();
			this.DataContext = new DustPreferencesViewModel(ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDustPreferencesController>());
		}
	}
}
