/*
 * Callback signature for reporting that a single directory model changed.
 */
namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel
{
    public delegate void ItemChangedEventHandler(DirectoryModel item);
}
