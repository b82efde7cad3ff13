using Solvanex.Export.Interfaces.ExportItem;

namespace FileExport.Interfaces
{
	/// <summary>
	/// An item of a file export session; the export control counts the non-raw ones to warn that
	/// DNG output applies to raw images only.
	/// </summary>
	public interface IFileExportItem : IExportItem
	{
	}
}
