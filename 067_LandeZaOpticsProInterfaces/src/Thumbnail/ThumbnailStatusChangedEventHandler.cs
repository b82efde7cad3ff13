/*
 * Same signature as ThumbnailChangedEventHandler, but used for thumbnail status changes.
 */
namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
	public delegate void ThumbnailStatusChangedEventHandler(IThumbnail thumbnail);
}
