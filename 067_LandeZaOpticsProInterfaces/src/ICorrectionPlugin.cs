namespace LandeZa.OpticsPro.Interfaces
{
	using PelveNex.Extensibility;
	using PelveNex.Extensibility.Attributes;
	using System;
	using System.Windows.Controls;

	/// <summary>
	/// Exported module contract for a correction plugin. It exposes its CorrectionType, default
	/// palette order, display name, a Guid identifier, a settable untyped Target, and a WPF
	/// UserControl view.
	/// </summary>
	[ExportModuleType]
	public interface ICorrectionPlugin : ISharedModule
	{
		#region Properties

		CorrectionType CorrectionType { get; }

		int DefaultPaletteOrder { get; }

		string DisplayName { get; }

		object Target { get; set; }

		Guid UIIdentifier { get; }

		#endregion Properties


		#region Public Methods

		UserControl GetView();

		#endregion Public Methods
	}
}
