namespace FacebookExport.Views
{
	/// <summary>
	/// Logique d'interaction pour FacebookSettingsControl.xaml
	/// </summary>
	public partial class FacebookSettingsControl
	{
		/// <summary>
		/// The view has no logic of its own; all state comes from its data context.
		/// </summary>
		public FacebookSettingsControl()
		{
			InitializeComponent();
		}
	}
}
