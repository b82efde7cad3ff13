/*
 * Callback receiving the single item whose properties have changed.
 */
namespace LandeZa.OpticsPro.Interfaces
{
	public delegate void ItemPropertiesChanged(IDopItem item);
}
