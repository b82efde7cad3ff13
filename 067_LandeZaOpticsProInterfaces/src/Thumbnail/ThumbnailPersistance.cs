/*
 * Two-valued setting telling whether a thumbnail may be purged or is kept.
 */
namespace LandeZa.OpticsPro.Interfaces.Thumbnail
{
	public enum ThumbnailPersistance
	{
		Purgeable,
		Persistant
	}
}
