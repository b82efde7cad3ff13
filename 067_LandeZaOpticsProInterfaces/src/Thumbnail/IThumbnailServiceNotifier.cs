/*
 * Exported module contract with one callback for a thumbnail's change and another for its status
 * change.
 */
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
	[ExportModuleType]
	public interface IThumbnailServiceNotifier
	{
		void OnThumbnailChanged(IThumbnail thumbnail);
		void OnThumbnailStatusChanged(IThumbnail thumbnail);
	}
}
