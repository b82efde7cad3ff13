namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using PelveNex.Uri;
	using System;

	[ExportModuleType]
	public interface IDopListBuilder : ISharedModule, IDopBuilder
	{
		#region Public Build Methods
		/// <summary>
		/// Builds a list whose URI matches this builder's Prefix.
		/// </summary>
		IDopList BuildDopList(IDopUri listUri, IDopListDescription description);

		/// <summary>
		/// Gets if a DopList referenced by its Uri exists.
		/// </summary>
		/// <param name="listUri"></param>
		/// <returns></returns>
		bool DopListExists(IDopUri listUri);
		#endregion
	}
}
