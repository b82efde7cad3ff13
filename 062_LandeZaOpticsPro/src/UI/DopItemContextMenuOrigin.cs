/*
 * Where an item context menu was opened: filmstrip, viewer, or undefined.
 */
namespace LandeZa.OpticsPro.UI
{
    public enum DopItemContextMenuOrigin
    {
        Undefined,
        Filmstrip,
        Viewer
    }
}
