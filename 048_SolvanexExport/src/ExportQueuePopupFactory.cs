namespace Solvanex.Export
{
	using System.ComponentModel.Composition;

	using Solvanex.Export.Interfaces.Queue;
	using Solvanex.Export.Views;

	using PelveNex.Extensibility;

	/// <summary>
	/// Creates a <see cref="ExportQueuePopup"/> instance used to display the current exportations.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ExportQueuePopupFactory : IExportQueuePopupFactory
	{
		/// <summary>
		/// Returns a new popup on every call, so each opening gets a fresh instance even though the
		/// factory itself is shared.
		/// </summary>
		public IExportQueuePopup Create()
		{
			return new ExportQueuePopup();
		}
	}
}
