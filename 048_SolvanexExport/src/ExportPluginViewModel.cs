namespace Solvanex.Export
{
	using System.Windows.Media;

	using Solvanex.Export.Interfaces;

	using PelveNex.ViewModel;

	/// <summary>
	/// View model describing one export plugin entry: its identity, icon, labels and the command
	/// run when the entry is triggered. Every property is settable, so the creator fills them after
	/// construction.
	/// </summary>
	public class ExportPluginViewModel : ViewModelBase
	{
		#region Public properties

		/// <summary>
		/// Gets the plugin's id.<br/>
		/// The identifier must be unique.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id { get; set; }

		/// <summary>
		/// Gets the icon linked to the plugin.
		/// </summary>
		/// <value>The icon.</value>
		public ImageSource IconSource { get; set; }

		/// <summary>
		/// Gets the style of the icon
		/// </summary>
		/// <value>The icon style.</value>
		public ExportIconStyle IconStyle { get; set; }

		/// <summary>
		/// Gets the plugin's name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; set; }

		/// <summary>
		/// Gets the tooltip title.
		/// </summary>
		/// <value>The tooltip title.</value>
		public string ToolTip { get; set; }

		/// <summary>
		/// Gets the command to execute when the plugin is triggered.
		/// </summary>
		/// <value>The command.</value>
		public System.Windows.Input.ICommand Command { get; set; }

		/// <summary>
		/// Text showing the keyboard shortcut for the command; it is only displayed, the gesture is
		/// not bound here.
		/// </summary>
		public string GestureText { get; set; }

		#endregion Public properties
	}
}
