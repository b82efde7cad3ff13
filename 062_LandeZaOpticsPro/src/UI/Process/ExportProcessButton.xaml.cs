using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.Process
{
	/// <summary>
	/// Interaction logic for ExportProcessButton.xaml
	/// </summary>
	public partial class ExportProcessButton : UserControl
	{
		/// <summary>
		/// Creates the control whose layout holds the single toggle button declared in its XAML.
		/// </summary>
		public ExportProcessButton()
		{
			this.InitializeComponent();
		}
	}
}
