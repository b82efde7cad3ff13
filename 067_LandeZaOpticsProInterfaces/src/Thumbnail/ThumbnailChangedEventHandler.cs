/*
 * Callback receiving the changed thumbnail; the status-change delegate has this same signature.
 */
namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
	public delegate void ThumbnailChangedEventHandler(IThumbnail thumbnail);
}
