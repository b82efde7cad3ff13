/*
 * Defines an export session that also holds output settings, exposing default file output settings
 * and a save operation.
 */
using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using Solvanex.Export.Interfaces.Session;

namespace FileExport.Interfaces
{
	public interface IFileExportSession : IExportSession, IOutputSettingsContainer
	{
		IEnumerable<IFileOutputSettings> DefaultOutputSettings
		{
			get;
		}

		void Save();
	}
}
