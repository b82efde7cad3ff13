using System;
using System.Collections.Generic;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.OutputSettings;

namespace LandeZa.OpticsPro.Interfaces.Processing
{
	[ExportModuleType]
	public interface IProcessingChecker : ISharedModule
	{
		/// <summary>
		/// The result is passed by ref, so an answer such as OverwriteAll can persist across calls
		/// that share the variable.
		/// </summary>
		bool DetermineOverwrite(
			IDopItem item, 
			IEnumerable<IDopItem> itemsToAdd, 
			IEnumerable<FileOutputSettings> settings, 
			bool useRawSuffix,
			ref OverwriteResult overwriteResult);

		bool ValidateOutputPath(
			IEnumerable<FileOutputSettings> settings,
			IEnumerable<IDopItem> items);

		/// <summary>
		/// Each tuple pairs an item with its output settings and two flags.
		/// </summary>
		IEnumerable<Tuple<IDopItem, FileOutputSettingsCollection, bool, bool>> PrepareItemsList(
			IList<IDopItem> selection, IEnumerable<FileOutputSettings> settings, IList<Guid> settingsToRestore);
	}

	/// <summary>
	/// Undefined is the zero value, so an unset result starts there.
	/// </summary>
	public enum OverwriteResult
	{
		Undefined,
		Cancel,
		Overwrite,
		OverwriteAll,
		NoOverwrite,
		NoOverwriteAll
	}
}
